namespace AlviVel.Common.Locking
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    ///     Allow only one action and discard anything else.
    /// </summary>
    public class BypassLock
    {
        /// <summary>
        ///     The bypass lock
        /// </summary>
        private int _bypassLock;

        /// <summary>
        ///     Initializes a new instance of the <see cref="BypassLock" /> class.
        /// </summary>
        public BypassLock()
        {
            _bypassLock = 0;
        }

        /// <summary>
        ///     Acts if not busy.
        /// </summary>
        /// <param name="asyncAction">The action.</param>
        /// <returns>A task</returns>
        public async Task ActIfNotBusy(Func<Task> asyncAction)
        {
            Guard.NotNull(asyncAction, nameof(asyncAction));

            // Exchange sets the flag to 1 and returns the old value. Only a caller that saw 0
            // runs; the others return immediately without waiting or queueing.
            if (Interlocked.Exchange(ref _bypassLock, 1) != 1)
            {
                try
                {
                    await asyncAction();
                }
                finally
                {
                    // The flag is reset in finally so a throwing action does not leave the lock
                    // busy for good.
                    Interlocked.Exchange(ref _bypassLock, 0);
                }
            }
        }
    }
}
