/*
 * Keeps a first-in, first-out queue of UploadPackage objects as JsonQueueItem documents in a
 * document repository, so the queue lives in storage rather than in memory. Enqueue serialises a
 * package into a new item stamped with the current UTC time. Peek, Dequeue and FrontToBack find
 * the front by loading every item, taking the one with the earliest Insertion and deserialising
 * its Data. Writes run inside TryThenRelease on one semaphore that every instance shares, while
 * Count and Peek read without it.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using AlviVel.Common.DataTransfer;
using AlviVel.Common.Locking;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Storage.LiteDB;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Common.Collections.Queue {
    public class ConcurrentRepositoryUploadQueue : IQueue<UploadPackage> {
        /// <summary>
        /// This is static, so every queue instance in the process takes turns on the same single
        /// slot, not only calls on one instance.
        /// </summary>
        private static readonly SemaphoreSlim SemaphoreSlim = new SemaphoreSlim(1, 1);

        [NotNull]
        private readonly ITeardownableDocumentRepository _repository;

        [NotNull]
        private readonly ISerialisation _serialiser;

        [NotNull]
        private readonly ITimeNow _timeNow;

        [NotNull]
        private readonly ILogger _logger;

        [NotNull]
        private readonly SemaphoreSlimOperations _semaphoreSlimOperations;

        public ConcurrentRepositoryUploadQueue(
            [NotNull] ITeardownableDocumentRepository repository,
            [NotNull] ISerialisation serialiser,
            [NotNull] ITimeNow timeNow,
            [NotNull] ILogger logger
        ) {
            if (repository == null) {
                throw new ArgumentNullException(nameof(repository), "[NullGuard] repository is null.");
            }

            if (serialiser == null) {
                throw new ArgumentNullException(nameof(serialiser), "[NullGuard] serialiser is null.");
            }

            if (timeNow == null) {
                throw new ArgumentNullException(nameof(timeNow), "[NullGuard] timeNow is null.");
            }

            if (logger == null) {
                throw new ArgumentNullException(nameof(logger), "[NullGuard] logger is null.");
            }

            _repository = repository;
            _serialiser = serialiser;
            _timeNow = timeNow;
            _logger = logger;
            // Each instance wraps the shared semaphore with a ten-second timeout for its guarded
            // sections.
            _semaphoreSlimOperations = new SemaphoreSlimOperations(SemaphoreSlim, TimeSpan.FromSeconds(10));
        }

        public async Task<int> Count() {
            return await _repository.Count<JsonQueueItem>();
        }

        [ItemNotNull]
        public async Task<bool> IsFront([NotNull] UploadPackage package) {
            if (package == null) {
                throw new ArgumentNullException(nameof(package), "[NullGuard] package is null.");
            }

            // Peek runs without the lock, so the answer only reflects the front at that moment and
            // may be stale by the time the caller acts on it.
            Maybe<UploadPackage> front = await Peek();

            return front.HasValue && package.Equals(front.Value);
        }

        [ItemNotNull]
        [UsedImplicitly(ImplicitUseKindFlags.Access)]
        public async Task<Maybe<UploadPackage>> Dequeue() {
            UploadPackage result = null;

            await _semaphoreSlimOperations.TryThenRelease(
                async () => {
                    // Count is checked again inside the lock. On an empty queue nothing is
                    // removed, result stays null and the returned Maybe has no value.
                    if (await Count() == 0) {
                        return;
                    }

                    Maybe<JsonQueueItem> item = await GetFirstItem();

                    if (item.HasValue == false) {
                        return;
                    }

                    // The package is deserialised before the document is deleted, so an exception
                    // while deserialising stops before the delete and leaves the item in the
                    // repository.
                    result = SerialiseUploadPackage(item.Value);
                    await _repository.Delete(item.Value);
                    // Handlers of Enqueued and Dequeued run while the shared semaphore is still
                    // held.
                    OnDequeuedEvent(result);
                }
            );

            return result.ToMaybe();
        }

        [ItemNotNull]
        public async Task<Maybe<UploadPackage>> Peek() {
            return (await GetFirstItem()).Select(SerialiseUploadPackage);
        }

        public async Task FrontToBack() {
            // This rotates the front item: a copy is appended first and only then is the original
            // removed.
            Maybe<UploadPackage> item = await Peek();

            if (item.HasValue == false) {
                return;
            }

            // The copy gets a new Id and the current time as its Insertion, so it sorts after
            // items stamped earlier.
            await Enqueue(item.Value);

            await _semaphoreSlimOperations.TryThenRelease(
                async () => {
                    Maybe<JsonQueueItem> front = await GetFirstItem();

                    if (front.HasValue == false) {
                        return;
                    }

                    UploadPackage frontPackage = SerialiseUploadPackage(front.Value);

                    // The front is read again under the lock and deleted only if it still equals
                    // the peeked package. If another caller changed the front in the meantime,
                    // nothing is deleted and the appended copy stays.
                    if (item.Value.Equals(frontPackage)) {
                        await _repository.Delete(front.Value);
                        OnDequeuedEvent(frontPackage);
                    }
                }
            );
        }

        public async Task Enqueue([NotNull] UploadPackage package) {
            if (package == null) {
                throw new ArgumentNullException(nameof(package), "[NullGuard] package is null.");
            }

            await _semaphoreSlimOperations.TryThenRelease(
                async () => {
                    await _repository.Add(new JsonQueueItem(package, _serialiser, _timeNow));

                    OnEnqueuedEvent(package);
                }
            );
        }

        [ItemCanBeNull]
        private async Task<Maybe<JsonQueueItem>> GetFirstItem() {
            // All items are sorted in memory by Insertion. OrderBy is stable, so items with equal
            // times keep the order the repository returned them in. An empty repository gives an
            // empty Maybe.
            return (await GetAll()).OrderBy(item => item.Insertion).FirstMaybe();
        }

        [ItemNotNull]
        private async Task<System.Collections.Generic.IEnumerable<JsonQueueItem>> GetAll() {
            return await _repository.Where<JsonQueueItem>(item => true);
        }

        [NotNull]
        private UploadPackage SerialiseUploadPackage([NotNull] JsonQueueItem item) {
            // Despite the method's name, this turns item.Data back into an UploadPackage through
            // the serialiser.
            return _serialiser.Deserialise<UploadPackage>(item.Data);
        }

        public event EventHandler<QueueEventArgs<UploadPackage>> Enqueued;
        public event EventHandler<QueueEventArgs<UploadPackage>> Dequeued;

        private void OnEnqueuedEvent([NotNull] UploadPackage item) {
            Enqueued?.Invoke(this, new QueueEventArgs<UploadPackage>(item));
        }

        private void OnDequeuedEvent([NotNull] UploadPackage item) {
            Dequeued?.Invoke(this, new QueueEventArgs<UploadPackage>(item));
        }
    }
}
