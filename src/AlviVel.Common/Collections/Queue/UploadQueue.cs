/*
 * Keeps UploadPackage items in a queue ordered by insertion time. Each package is stored as a JSON
 * string in a JsonQueueItem and deserialised on every read. Enqueue builds the stored record from
 * the package, the serialiser and the clock. Dequeue, Peek and IsFront all find the head through
 * GetFirstItem, the earliest Insertion, then deserialise it. Events carry the packages. The
 * explicit IQueue members wrap the synchronous calls in completed tasks, and the async Dequeue
 * yields Nothing on an empty queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.DataTransfer;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Common.Collections.Queue
{
    public class UploadQueue : IQueue<UploadPackage>
    {
        private readonly IRepository<JsonQueueItem> _repository;
        private readonly ISerialisation _serialiser;
        private readonly ITimeNow _timeNow;
        private readonly ILogger _logger;

        public event EventHandler<QueueEventArgs<UploadPackage>> Enqueued;
        public event EventHandler<QueueEventArgs<UploadPackage>> Dequeued;

        public UploadQueue(IRepository<JsonQueueItem> repository, ISerialisation serialiser, ITimeNow timeNow, ILogger logger) : base()
        {
            if (repository == null) throw new ArgumentNullException(paramName: nameof(repository), message: "[NullGuard] repository is null.");
            if (serialiser == null) throw new ArgumentNullException(paramName: nameof(serialiser), message: "[NullGuard] serialiser is null.");
            if (timeNow == null) throw new ArgumentNullException(paramName: nameof(timeNow), message: "[NullGuard] timeNow is null.");
            if (logger == null) throw new ArgumentNullException(paramName: nameof(logger), message: "[NullGuard] logger is null.");
            _repository = repository;
            _serialiser = serialiser;
            _timeNow = timeNow;
            _logger = logger;
        }

        /// <summary>
        /// The repository must also implement ICountableRepository; otherwise the cast throws
        /// InvalidCastException.
        /// </summary>
        public int Count => ((ICountableRepository)_repository).Count();

        public void Enqueue(UploadPackage item)
        {
            if (item == null) throw new ArgumentNullException(paramName: nameof(item), message: "[NullGuard] item is null.");

            // The record's Data string is what DeserialiseItem later reads back; the clock
            // supplies the Insertion value used for ordering.
            var queueableItem = new JsonQueueItem(item, _serialiser, _timeNow);

            // Add item to tail of queue
            _repository.Add(queueableItem);

            // The event carries the package as passed in, not a deserialised copy.
            OnEnqueuedEvent(item);
        }

        public UploadPackage Dequeue()
        {
            Maybe<JsonQueueItem> maybe = GetFirstItem();
            if (!maybe.HasValue)
            {
                // An empty queue is logged as an error before the exception, unlike Peek, which
                // returns an empty Maybe.
                _logger.Log(LogEntry.Error(sender: this, logData: LogData.Create("Queue was empty")));
                throw new InvalidOperationException("Queue was empty");
            }

            JsonQueueItem queueable = maybe.Value;
            // Deserialised before the delete, so if deserialisation throws, the stored item stays
            // in the queue rather than being lost.
            UploadPackage item = DeserialiseItem(queueable);

            // Remove head from queue
            _repository.Delete(queueable);

            // Listeners receive the deserialised package only after the record has been deleted.
            OnDequeuedEvent(item);
            return item ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.DataTransfer.UploadPackage AlviVel.Common.Collections.Queue.UploadQueue::Dequeue()' is null.");
        }
        
        /// <summary>
        /// Only the head record is deserialised; an empty queue yields an empty Maybe.
        /// </summary>
        public Maybe<UploadPackage> Peek()
        {
            // Return but don't remove head from queue
            return GetFirstItem()?.Select(DeserialiseItem)
                   ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Maybe.Maybe`1<AlviVel.Common.DataTransfer.UploadPackage> AlviVel.Common.Collections.Queue.UploadQueue::Peek()' is null.");
        }

        /// <summary>
        /// Returns every stored package, deserialised, in the order the repository enumerates them.
        /// </summary>
        public IReadOnlyList<UploadPackage> EnqueuedItems()
        {
            return GetAll().Select(DeserialiseItem)
                .ToList()
                ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.Collections.Generic.IReadOnlyList`1<AlviVel.Common.DataTransfer.UploadPackage> AlviVel.Common.Collections.Queue.UploadQueue::EnqueuedItems()' is null.");
        }

        /// <summary>
        /// The stored head is deserialised and compared through UploadPackage.Equals, so a match
        /// depends on that type's equality. An empty queue gives false.
        /// </summary>
        public bool IsFront(UploadPackage item)
        {
            if (item == null) throw new ArgumentNullException(paramName: nameof(item), message: "[NullGuard] item is null.");
            Maybe<UploadPackage> maybe = Peek();
            return maybe.HasValue && item.Equals(maybe.Value);
        }

        /// <summary>
        /// The always-true predicate fetches every stored record.
        /// </summary>
        private IEnumerable<JsonQueueItem> GetAll()
        {
            return _repository.Where((item) => true);
        }

        /// <summary>
        /// The head is the record with the earliest Insertion; an empty repository gives an empty
        /// Maybe.
        /// </summary>
        private Maybe<JsonQueueItem> GetFirstItem()
        {
            return GetAll().OrderBy((item) => item.Insertion)
                .FirstMaybe();
        }

        /// <summary>
        /// Takes the base QueueItem&lt;string&gt;, so JsonQueueItem records can be passed as a
        /// method group and their Data string read.
        /// </summary>
        private UploadPackage DeserialiseItem(QueueItem<string> item)
        {
            return _serialiser.Deserialise<UploadPackage>(item.Data);
        }

        /// <summary>
        /// Wrapped in a completed task; the count is taken synchronously.
        /// </summary>
        Task<int> IQueue<UploadPackage>.Count() => Task.FromResult(Count);

        Task IQueue<UploadPackage>.Enqueue(UploadPackage item)
        {
            Enqueue(item);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Empty instead of throwing when the queue is empty.
        /// </summary>
        Task<Maybe<UploadPackage>> IQueue<UploadPackage>.Dequeue() => Task.FromResult(Peek().HasValue ? Dequeue().ToMaybe() : Maybe<UploadPackage>.Nothing);

        Task<Maybe<UploadPackage>> IQueue<UploadPackage>.Peek() => Task.FromResult(Peek());

        Task<bool> IQueue<UploadPackage>.IsFront(UploadPackage item) => Task.FromResult(IsFront(item));

        /// <summary>
        /// Adds a copy of the front item at the back, then removes the front one.
        /// </summary>
        Task IQueue<UploadPackage>.FrontToBack()
        {
            // The deserialised front is enqueued again with a new timestamp, so it sorts last. The
            // following Dequeue removes the original record. For A(t1), B(t2) this gives B(t2),
            // A(t3).
            var front = Peek();
            if (front.HasValue)
            {
                Enqueue(front.Value);
                Dequeue();
            }
            return Task.CompletedTask;
        }

        private void OnEnqueuedEvent(UploadPackage item) => Enqueued?.Invoke(this, new QueueEventArgs<UploadPackage>(item));
        private void OnDequeuedEvent(UploadPackage item) => Dequeued?.Invoke(this, new QueueEventArgs<UploadPackage>(item));
    }
}
