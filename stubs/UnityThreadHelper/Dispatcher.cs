// Stand-in for the UnityThreadHelper asset's UnityThreading.Dispatcher: a thread-safe queue of actions run on the main thread.
using System;
using System.Collections.Concurrent;

namespace UnityThreading
{
    public class Dispatcher
    {
        private readonly ConcurrentQueue<Action> _queue = new ConcurrentQueue<Action>();

        public void Dispatch(Action action) => _queue.Enqueue(action);

        // Runs the actions queued so far; those they queue run next time.
        internal void ProcessTasks()
        {
            for (int n = _queue.Count; n > 0 && _queue.TryDequeue(out var action); n--)
                action();
        }
    }
}
