namespace AlviVel.Common.Locking
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    ///     Executes actions one at a time and can hold two steady state actions, and discards against the instantaneous state.
    /// </summary>
    /// <example>
    ///     Say we have foo actions that occur at the same time.
    ///     The first two will act in turn
    ///     The remaining foo actions will be bundled to be the third action overall.
    /// </example>
    public class HoldingActionLock
    {
        /// <summary>
        ///     The bundle count
        /// </summary>
        private int _bundleCount;

        /// <summary>
        ///     The dequeue position
        /// </summary>
        private int _dequeuePosition;

        /// <summary>
        ///     The enqueue position
        /// </summary>
        private int _enqueuePosition;

        /// <summary>
        ///     Initializes a new instance of the <see cref="HoldingActionLock" /> class.
        /// </summary>
        public HoldingActionLock()
        {
            _enqueuePosition = 0;
            // The dequeue position starts at 1 because the first enqueue increment yields 1, so
            // the first caller's turn is immediate.
            _dequeuePosition = 1;
            _bundleCount = 0;
        }

        /// <summary>
        ///     Triggers and holds.
        /// </summary>
        /// <param name="asyncAction">The action.</param>
        /// <returns>A task</returns>
        public async Task TriggerAndWait(Func<Task> asyncAction)
        {
            Guard.NotNull(asyncAction, nameof(asyncAction));

            var discardAfter = default(bool);
            var placeInLine = Interlocked.Increment(ref _enqueuePosition);

            try
            {
                // Moving the count from 0 to 1 claims the first slot and from 1 to 2 the second; a
                // caller that finds 2 or more is discarded. If the count fell to 0 between the two
                // exchanges, the increment reclaims a slot.
                var bundleCount = Interlocked.CompareExchange(ref _bundleCount, 1, 0);
                if (bundleCount > 0)
                {
                    bundleCount = Interlocked.CompareExchange(ref _bundleCount, 2, 1);
                    if (bundleCount == 0)
                    {
                        Interlocked.Increment(ref _bundleCount);
                    }
                    else if (bundleCount >= 2)
                    {
                        discardAfter = true;
                    }
                }

                // Callers are served in arrival order by polling every 10 ms. Discarded callers
                // still wait for their turn and then pass it on.
                while (placeInLine != _dequeuePosition)
                {
                    await Task.Delay(10);
                }

                if (!discardAfter)
                {
                    try
                    {
                        await asyncAction();
                    }
                    finally
                    {
                        // The slot is freed after the action, even if it throws, so a later caller
                        // can be held again.
                        Interlocked.Decrement(ref _bundleCount);
                    }
                }
            }
            finally
            {
                // The position advances in finally for run, discarded and failed callers alike;
                // without this every later caller would poll forever.
                Interlocked.Increment(ref _dequeuePosition);
            }
        }
    }
}
