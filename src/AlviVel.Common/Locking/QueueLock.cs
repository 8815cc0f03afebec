/*
 * Runs async work one item at a time, in the order callers enter. Each call takes a ticket and
 * polls until that ticket is served. EnqueueAsyncAction wraps actions into the function path, so
 * both share the same counters. Ordering is per instance, and separate QueueLock objects do not
 * block each other.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace AlviVel.Common.Locking
{
    public class QueueLock
    {
        /// <summary>
        /// _enqueuePosition is the last ticket issued and _dequeuePosition is the ticket now
        /// allowed to run. Starting them at 0 and 1 lets the first ticket, 1, run at once.
        /// </summary>
        private int _enqueuePosition;
        private int _dequeuePosition;

        public QueueLock()
        {
            _enqueuePosition = 0;
            _dequeuePosition = 1;
        }

        public async Task EnqueueAsyncAction(Func<Task> asyncAction)
        {
            if (asyncAction == null) throw new ArgumentNullException(nameof(asyncAction), $"[NullGuard] {nameof(asyncAction)} is null.");

            // NOTE: The object type parameter is irrelevant.
            // We just need to tap into the task queueing functionality provided by the function returning overload.
            await EnqueueAsyncFunction(async () =>
            {
                await asyncAction();
                return new object();
            });
        }
        
        public async Task<T> EnqueueAsyncFunction<T>(Func<Task<T>> asyncFunction)
        {
            if (asyncFunction == null) throw new ArgumentNullException(nameof(asyncFunction), $"[NullGuard] {nameof(asyncFunction)} is null.");
            
            // Interlocked.Increment hands each concurrent caller a distinct ticket: three callers
            // get 1, 2 and 3 and run in that order.
            var enqueuedTaskPosition = Interlocked.Increment(ref _enqueuePosition);

            try
            {
                while (enqueuedTaskPosition != _dequeuePosition)
                {
                    // Waiters poll every 10 ms, so a freed turn can sit idle for up to about that
                    // long before the next ticket starts.
                    await Task.Delay(10);
                }

                var result = await asyncFunction();
                if (result == null) throw new InvalidOperationException("[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<T> AlviVel.Common.Locking.QueueLock::EnqueueAsyncFunction(System.Func`1<System.Threading.Tasks.Task`1<T>>)' is null.");
                return result;
            }
            finally 
            {
                // Advancing in finally lets the next ticket run even when the function throws or
                // returns null. Without it, every later caller would wait forever.
                Interlocked.Increment(ref _dequeuePosition);
            }
        }
    }
}
