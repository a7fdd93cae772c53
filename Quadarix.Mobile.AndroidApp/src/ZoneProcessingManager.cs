/*
 * Runs queued tasks one at a time on a dedicated background thread that starts at construction and
 * polls the queue. After each pass it sleeps 500 ms while tasks remain and 1000 ms once the queue
 * is empty. New requests are refused while three tasks are already waiting. DoneProcessing fires
 * after a pass that ran a task and left the queue empty, unless Clear has reset the flag since the
 * last add.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Quadarix.Mobile.Core;

namespace Quadarix.Mobile.AndroidApp
{
    public class ZoneProcessingManager : IPclProcessingQueue
    {
        private Queue<Task> _queue = new Queue<Task>();
        /// <summary>
        /// Static, so all instances share one lock while each keeps its own queue.
        /// </summary>
        private static object _lock = new object();
        private bool _shouldUpdate = false;

        public ZoneProcessingManager()
        {
            Start();
        }

        private void Start()
        {
            new Thread(Process).Start();
        }

        private void Process()
        {
            while (true)
            {
                Task taskToDo = null;
                lock (_lock)
                {
                    if (_queue.Count > 0)
                    {
                        taskToDo = _queue.Dequeue();
                    }
                }

                if (taskToDo != null)
                {
                    AppData.Instance.Log("About execute task.");
                    // Runs on this thread. The task must not have been started, since
                    // RunSynchronously throws for one that has.
                    taskToDo.RunSynchronously();
                    AppData.Instance.Log("Done with task count: " + _queue.Count);
                }

                var wait = 0;
                var drained = false;
                lock (_lock)
                {
                    wait = _queue.Count == 0 ? 1000 : 500;
                    // The queue drained: a task ran, none is left, and nothing cleared it since.
                    drained = taskToDo != null && _queue.Count == 0 && _shouldUpdate;
                }
                if (drained)
                {
                    DoneProcessing?.Invoke(this, EventArgs.Empty);
                }
                Thread.Sleep(wait);
            }
        }

        public bool AddRequest(Task task)
        {
            lock (_lock)
            {
                // A count above 2 means three tasks are waiting; for example, with 3 queued, a
                // fourth is rejected and false is returned.
                if (_queue.Count > 2)
                {
                    AppData.Instance.Log("Queue too large. Ignoring task");
                    return false;
                }

                AppData.Instance.Log("Adding task. Current count: " + _queue.Count);
                _queue.Enqueue(task);
                _shouldUpdate = true;
                return true;
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                _queue.Clear();
                _shouldUpdate = false;
            }
        }


        public event EventHandler DoneProcessing;
    }
}
