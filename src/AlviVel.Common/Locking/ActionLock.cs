namespace AlviVel.Common.Locking
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    ///     Can contain one waiting action.
    /// </summary>
    public class ActionLock
    {
        /// <summary>
        ///     The wait lock
        /// </summary>
        private readonly SemaphoreSlim _waitLock;

        /// <summary>
        ///     The bypass lock
        /// </summary>
        private int _bypassLock;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ActionLock" /> class.
        /// </summary>
        public ActionLock()
        {
            _bypassLock = 0;
            // The semaphore has one slot, so at most one action runs at a time.
            _waitLock = new SemaphoreSlim(1);
        }

        /// <summary>
        ///     If no action is waiting then an action will be added to the lock and
        ///     wait until an existing action has been completed.
        /// </summary>
        /// <param name="asyncAction">The action.</param>
        /// <returns>A task</returns>
        public async Task TriggerIfNoneWaiting(Func<Task> asyncAction)
        {
            Guard.NotNull(asyncAction, nameof(asyncAction));

            try
            {
                // The counter counts callers currently inside this method. The first runs, the
                // second waits on the semaphore, and the rest return at once. Example: with three
                // concurrent calls the counts are 1, 2 and 3, and the third call does nothing.
                if (Interlocked.Increment(ref _bypassLock) <= 2)
                {
                    await _waitLock.WaitAsync();

                    try
                    {
                        await asyncAction();
                    }
                    finally
                    {
                        _waitLock.Release();
                    }
                }
            }
            finally
            {
                // The decrement also runs for skipped callers, which balances their increment so
                // the count returns to zero when everyone has left.
                Interlocked.Decrement(ref _bypassLock);
            }
        }
    }
}
