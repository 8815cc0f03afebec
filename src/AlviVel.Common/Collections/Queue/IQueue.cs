/*
 * Asynchronous queue that raises Enqueued and Dequeued events. Dequeue and Peek return a Maybe, so
 * an item need not be present.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Maybe;

namespace AlviVel.Common.Collections.Queue
{
    public interface IQueue<T>
    {
        event EventHandler<QueueEventArgs<T>> Enqueued;

        event EventHandler<QueueEventArgs<T>> Dequeued;

        Task<int> Count();

        Task Enqueue(T item);

        Task<Maybe<T>> Dequeue();

        Task<Maybe<T>> Peek();

        Task<bool> IsFront(T item);

        Task FrontToBack();
    }
}
