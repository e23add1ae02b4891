// Stand-in for the Unity player's UnitySynchronizationContext (async callbacks run on the main thread in a frame); own code.
using System.Collections.Concurrent;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// The main thread's context, as Unity's main thread has its own: callbacks posted to it (e.g. SmtpClient's
    /// SendCompleted, through the mail stand-in) run in the next frame. While an operation that will post is running, it
    /// counts as a pending request, so frames last their real time until it answers. (It is not installed on the thread
    /// that drives the frames, which may have a context of its own, e.g. a test runner's.)
    /// </summary>
    internal sealed class UnitySynchronizationContext : SynchronizationContext
    {
        internal static readonly UnitySynchronizationContext Main = new UnitySynchronizationContext();

        private readonly ConcurrentQueue<(SendOrPostCallback, object)> m_queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

        public override void Post(SendOrPostCallback d, object state)
        {
            m_queue.Enqueue((d, state));
        }

        public override void OperationStarted()
        {
            Interlocked.Increment(ref EngineLoop.PendingRequests);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref EngineLoop.PendingRequests);
        }

        /// <summary>Runs the callbacks posted before this call.</summary>
        internal void Run()
        {
            for (int n = m_queue.Count; n > 0 && m_queue.TryDequeue(out (SendOrPostCallback d, object state) item); n--)
            {
                item.d(item.state);
            }
        }

        internal void Clear()
        {
            m_queue.Clear();
        }
    }
}
