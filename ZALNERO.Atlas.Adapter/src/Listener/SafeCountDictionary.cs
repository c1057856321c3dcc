/*
 * Keeps a process-wide reference count per string key and runs a callback when a key is first
 * added and when its count falls to zero. NotifyListener uses it to start SqlDependency for a
 * connection string once and stop it after the last user is done.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace ZALNERO.Atlas.Adapter.Listener
{
    public static class SafeCountDictionary
    {
        private static readonly ConcurrentDictionary<string, SafeCount> registeredConnectionStrings = new ConcurrentDictionary<string, SafeCount>();

        public static void Increment(string key, Action<string> onAdd)
        {
            // GetOrAdd may run its factory on more than one thread when a key is added
            // concurrently, so onAdd can be called more than once for the same key.
            var safeCount = registeredConnectionStrings.GetOrAdd(key, x => { onAdd(x); return new SafeCount(); });
            safeCount.Increment();
        }

        public static void Decrement(string key, Action<string> onZero)
        {
            SafeCount safeCount;
            // A key that is not present is ignored. Example: two Increments put the count at 2,
            // the first Decrement leaves 1, and the second reaches 0, which removes the key and
            // calls onZero.
            if (registeredConnectionStrings.TryGetValue(key, out safeCount))
            {
                safeCount.Decrement();

                if (safeCount.Counter == 0)
                {
                    // Removed, so the next Increment adds the key again and calls its onAdd.
                    registeredConnectionStrings.TryRemove(key, out safeCount);
                    onZero(key);
                }
            }
        }

        private class SafeCount : MarshalByRefObject
        {
            private int counter;

            public int Counter
            {
                get { return counter; }
            }

            public void Increment()
            {
                Interlocked.Increment(ref counter);
            }

            public void Decrement()
            {
                Interlocked.Decrement(ref counter);
            }
        }
    }
}
