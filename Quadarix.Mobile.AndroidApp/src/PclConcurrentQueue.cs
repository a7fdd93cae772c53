/*
 * Adapts ConcurrentQueue to IPclProducerConsumerCollection: adding uses the queue's explicit
 * producer-consumer TryAdd, and taking dequeues from the front.
 */
using System.Collections.Concurrent;
using Quadarix.Mobile.Core;

namespace Quadarix.Mobile.AndroidApp
{
    public class PclConcurrentQueue<T> : ConcurrentQueue<T>, IPclProducerConsumerCollection<T>
    {
        public bool TryAdd(T item)
        {
            return ((IProducerConsumerCollection<T>)this).TryAdd(item);
        }

        public bool TryTake(out T item)
        {
            return base.TryDequeue(out item);
        }
    }
}
