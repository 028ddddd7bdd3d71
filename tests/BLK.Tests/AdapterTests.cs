/*
 * Checks that Adapter keeps the SynchronizationContext that was current at its first Initialize
 * call. A second Initialize under another context must not replace it, and a later Invoke must run
 * the callback through that first context's Send.
 */
using System.Threading;
using BLK;
using Xunit;

namespace BLK.Tests
{
    public class AdapterTests
    {
        /// <summary>
        /// Counts Send calls and runs the callback inline on the calling thread, so the test can
        /// see which context Invoke used and read the result at once.
        /// </summary>
        private class CountingContext : SynchronizationContext
        {
            public int Sends;

            public override void Send(SendOrPostCallback d, object state)
            {
                Sends++;
                d(state);
            }
        }

        [Fact]
        public void Invoke_sends_through_the_first_captured_context()
        {
            CountingContext first = new CountingContext();
            CountingContext later = new CountingContext();
            // The ambient context is restored in the finally block, so the contexts set here do
            // not carry over to other tests on this thread.
            SynchronizationContext saved = SynchronizationContext.Current;
            object received = null;
            try
            {
                SynchronizationContext.SetSynchronizationContext(first);
                Adapter.Initialize();
                SynchronizationContext.SetSynchronizationContext(later);
                // later.Sends staying 0 shows that this call left the first captured context in
                // place.
                Adapter.Initialize();

                Adapter.Invoke(state => received = state, "theme");
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(saved);
            }

            Assert.Equal(1, first.Sends);
            Assert.Equal(0, later.Sends);
            Assert.Equal("theme", received);
        }
    }
}
