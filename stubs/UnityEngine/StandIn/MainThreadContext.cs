// Stand-in for the Unity engine: the main-thread SynchronizationContext, so that `await` continuations return to the frame loop.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace UnityEngine
{
    /// <summary>Post queues the callback to frame step 6; Send runs inline on the main thread, and from other threads waits for the loop.</summary>
    internal sealed class MainThreadContext : SynchronizationContext
    {
        static readonly ConcurrentQueue<(SendOrPostCallback cb, object state, ManualResetEventSlim done)> queue =
            new ConcurrentQueue<(SendOrPostCallback, object, ManualResetEventSlim)>();

        internal static int mainThreadId = -1;
        internal static MainThreadContext instance;

        internal static void Install()
        {
            mainThreadId = Environment.CurrentManagedThreadId;
            instance ??= new MainThreadContext();
            SetSynchronizationContext(instance);
        }

        public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state, null));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Environment.CurrentManagedThreadId == mainThreadId) { d(state); return; }
            using var done = new ManualResetEventSlim(false);
            queue.Enqueue((d, state, done));
            done.Wait();
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs the callbacks queued before this call; those they queue run next frame.</summary>
        internal static void Drain()
        {
            int n = queue.Count;
            for (int i = 0; i < n && queue.TryDequeue(out var item); i++)
            {
                try { item.cb(item.state); }
                catch (Exception e) { Debug.LogException(e); }
                finally { item.done?.Set(); }
            }
        }

        internal static void Clear()
        {
            while (queue.TryDequeue(out var item)) item.done?.Set();
        }
    }
}
