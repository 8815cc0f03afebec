/*
 * Keeps a FIFO queue of reference items in a repository. Each item is wrapped in a QueueItem
 * stamped with the current UTC time, and the head is the stored item with the earliest Insertion.
 * Every read loads all items through an always-true Where and sorts them, so order comes from the
 * timestamps. Enqueue and Dequeue raise their events after the repository change. The explicit
 * IQueue members wrap the synchronous ones in completed tasks; the async Dequeue returns Nothing
 * on an empty queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Common.Collections.Queue
{
    public class RepositoryQueue<T> : IQueue<T> where T : class
    {
        private readonly IRepository<QueueItem<T>> _repository;
        private readonly ITimeNow _timeNow;

        public event EventHandler<QueueEventArgs<T>> Enqueued;
        public event EventHandler<QueueEventArgs<T>> Dequeued;

        public RepositoryQueue(IRepository<QueueItem<T>> repository, ITimeNow timeNow) : base()
        {
            if (repository == null) throw new ArgumentNullException(paramName: nameof(repository), message: "[NullGuard] repository is null.");
            if (timeNow == null) throw new ArgumentNullException(paramName: nameof(timeNow), message: "[NullGuard] timeNow is null.");
            _repository = repository;
            _timeNow = timeNow;
        }

        /// <summary>
        /// The repository must also implement ICountableRepository; otherwise the cast throws
        /// InvalidCastException.
        /// </summary>
        public int Count => ((ICountableRepository)_repository).Count();

        public void Enqueue(T item)
        {
            if (item == null) throw new ArgumentNullException(paramName: nameof(item), message: "[NullGuard] item is null.");

            // The Insertion timestamp is the only ordering key; later reads sort on it to find the
            // head.
            var queueableItem = new QueueItem<T>
            {
                Data = item,
                Insertion = _timeNow.UtcNow
            };

            // Add item to tail of queue
            _repository.Add(queueableItem);

            OnEnqueuedEvent(item);
        }

        public T Dequeue()
        {
            // Picks the item with the earliest Insertion; an empty repository throws
            // InvalidOperationException.
            QueueItem<T> queueable = _repository.Where((item) => true)?.OrderBy((qi) => qi.Insertion)?.FirstOrDefault();
            if (queueable == null) throw new InvalidOperationException();

            // Remove head from queue
            _repository.Delete(queueable);

            // Listeners are told only after the item has left the repository.
            OnDequeuedEvent(queueable.Data);
            return queueable.Data ?? throw new InvalidOperationException("[NullGuard] Return value of method 'T AlviVel.Common.Collections.Queue.RepositoryQueue`1::Dequeue()' is null.");
        }

        /// <summary>
        /// Returns an empty Maybe when the queue is empty instead of throwing.
        /// </summary>
        public Maybe<T> Peek()
        {
            // Return but don't remove head from queue
            return _repository.Where((item) => true)
                              .OrderBy((qi) => qi.Insertion)
                              .FirstMaybe()
                              ?.Select((qi) => qi.Data)
                              ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Maybe.Maybe`1<T> AlviVel.Common.Collections.Queue.RepositoryQueue`1::Peek()' is null.");
        }

        /// <summary>
        /// Returns a snapshot list in insertion order; later queue changes do not affect it.
        /// </summary>
        public IReadOnlyList<T> EnqueuedItems()
        {
            return _repository.Where((item) => true)
                              .OrderBy((qi) => qi.Insertion)
                              .Select((qi) => qi.Data)
                              .ToList()
                              .AsReadOnly()
                              ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.Collections.Generic.IReadOnlyList`1<T> AlviVel.Common.Collections.Queue.RepositoryQueue`1::EnqueuedItems()' is null.");

        }

        /// <summary>
        /// Compares with T's Equals, so value-equal items count as the front; an empty queue gives
        /// false.
        /// </summary>
        public bool IsFront(T item)
        {
            if (item == null) throw new ArgumentNullException(paramName: nameof(item), message: "[NullGuard] item is null.");
            QueueItem<T> front = _repository.Where((it) => true)
                                            .OrderBy((qi) => qi.Insertion)
                                            .FirstOrDefault();
            var head = front?.Data;
            if (head == null) return false;
            return head.Equals(item);
        }

        /// <summary>
        /// Wrapped in a completed task; the count is taken synchronously.
        /// </summary>
        Task<int> IQueue<T>.Count() => Task.FromResult(Count);

        Task IQueue<T>.Enqueue(T item)
        {
            Enqueue(item);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Empty instead of throwing when the queue is empty.
        /// </summary>
        Task<Maybe<T>> IQueue<T>.Dequeue() => Task.FromResult(Peek().HasValue ? Dequeue().ToMaybe() : Maybe<T>.Nothing);

        Task<Maybe<T>> IQueue<T>.Peek() => Task.FromResult(Peek());

        Task<bool> IQueue<T>.IsFront(T item) => Task.FromResult(IsFront(item));

        /// <summary>
        /// Adds a copy of the front item at the back, then removes the front one.
        /// </summary>
        Task IQueue<T>.FrontToBack()
        {
            // Enqueue stamps the copy with the current time, so it sorts after every stored item.
            // The following Dequeue then removes the oldest item, the original front. For A(t1),
            // B(t2) this gives B(t2), A(t3), and both events fire.
            var front = Peek();
            if (front.HasValue)
            {
                Enqueue(front.Value);
                Dequeue();
            }
            return Task.CompletedTask;
        }

        private void OnEnqueuedEvent(T item) => Enqueued?.Invoke(this, new QueueEventArgs<T>(item));
        private void OnDequeuedEvent(T item) => Dequeued?.Invoke(this, new QueueEventArgs<T>(item));
    }
}
