namespace AlviVel.Common.Locking
{
    using System;
    using System.Collections.Concurrent;
    using System.Threading.Tasks;

    /// <summary>
    ///     A queue-lock that can discard.
    /// </summary>
    /// <typeparam name="T">Any instance.</typeparam>
    public class IdentityQueueLock<T>
    {
        /// <summary>
        ///     The identified locks
        /// </summary>
        private readonly ConcurrentDictionary<T, object> _identifiedLocks;

        /// <summary>
        ///     The queuelock
        /// </summary>
        private readonly QueueLock _queuelock;

        /// <summary>
        ///     Initializes a new instance of the <see cref="IdentityQueueLock{T}" /> class.
        /// </summary>
        public IdentityQueueLock()
        {
            _identifiedLocks = new ConcurrentDictionary<T, object>();
            _queuelock = new QueueLock();
        }

        /// <summary>
        ///     If the action is not already enqueued it will be added and wait until all previous have completed.
        ///     If already in the queue, nothing is enqueued.
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        /// <param name="asyncAction">The action.</param>
        /// <returns>
        ///     A task.
        /// </returns>
        public async Task EnqueueIfNotWaiting(T identifier, Func<Task> asyncAction)
        {
            Guard.NotNull(identifier, nameof(identifier));
            Guard.NotNull(asyncAction, nameof(asyncAction));

            // TryAdd fails while the same identifier is pending or running. That duplicate call
            // returns at once and does not wait for the pending action.
            if (!_identifiedLocks.TryAdd(identifier, new object()))
            {
                return;
            }

            try
            {
                await _queuelock.EnqueueAsyncAction(asyncAction);
            }
            finally
            {
                // The identifier is removed only after the queued action finishes or throws, so a
                // later call with the same identifier can queue again.
                _identifiedLocks.TryRemove(identifier, out var _);
            }
        }
    }
}
