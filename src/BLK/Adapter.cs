/*
 * Captures a SynchronizationContext once and sends callbacks to it: Invoke blocks until the
 * callback runs through Send, and BeginInvoke queues it through Post.
 */
using System.Threading;

namespace BLK
{
    public static class Adapter
    {
        public static SynchronizationContext Dispacher { get; private set; }

        public static void Initialize()
        {
            // The first non-null context is kept, and later calls change nothing.
            if (Dispacher == null)
            {
                Dispacher = SynchronizationContext.Current;
            }
        }

        public static void Invoke(SendOrPostCallback d, object state)
        {
            Dispacher.Send(d, state);
        }

        public static void BeginInvoke(SendOrPostCallback d, object state)
        {
            Dispacher.Post(d, state);
        }
    }
}
