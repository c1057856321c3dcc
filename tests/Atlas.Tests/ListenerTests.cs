/*
 * Checks, through a fresh key, that SafeCountDictionary runs the start callback only when a count
 * steps from zero to one and the stop callback only when it steps back to zero, so a released key
 * starts again.
 */
using System;
using System.Collections.Generic;
using Xunit;
using ZALNERO.Atlas.Adapter.Listener;

namespace Atlas.Tests
{
    public class ListenerTests
    {
        [Fact]
        public void AKeyCountedDownToZeroIsAddedAgainOnItsNextIncrement()
        {
            // A new Guid keeps this key apart from keys used anywhere else.
            string key = Guid.NewGuid().ToString();
            var calls = new List<string>();
            SafeCountDictionary.Increment(key, k => calls.Add("start"));
            SafeCountDictionary.Increment(key, k => calls.Add("start"));
            SafeCountDictionary.Decrement(key, k => calls.Add("stop"));
            SafeCountDictionary.Decrement(key, k => calls.Add("stop"));
            SafeCountDictionary.Increment(key, k => calls.Add("start"));
            Assert.Equal(new[] { "start", "stop", "start" }, calls);
        }
    }
}
