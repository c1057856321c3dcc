/*
 * Base class for objects passed across .NET Remoting that must not expire.
 * InitializeLifetimeService returns null, which gives them an infinite lease. Dispose disconnects
 * the object and every nested remoted object a subclass yields, so remote callers lose access to
 * them.
 */
using System;
using System.Runtime.Remoting;
using System.Collections.Generic;
using System.Runtime.Remoting.Lifetime;

namespace ZALNERO.Atlas.Interface
{
    public class EternalMarshalByRefObject : MarshalByRefObject, IDisposable
    {
        ~EternalMarshalByRefObject()
        {
            Dispose(false);
        }

        private bool disposed = false;

        /// <summary>
        /// Subclasses override this to yield the child objects that Disconnect also unregisters; by
        /// default it yields nothing.
        /// </summary>
        protected virtual IEnumerable<MarshalByRefObject> NestedMarshalByRefObjects
        {
            get
            {
                yield break;
            }
        }

        private void Disconnect()
        {
            RemotingServices.Disconnect(this);

            foreach (MarshalByRefObject o in NestedMarshalByRefObjects)
                RemotingServices.Disconnect(o);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disconnect runs only on explicit disposal. The finalizer passes false, so it never
        /// touches remoting from the finalizer thread.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    Disconnect();
                }
            }

            disposed = true;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

    }

}
