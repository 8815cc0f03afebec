/*
 * Runs async functions one at a time behind a single static semaphore, so every WaitLock instance
 * in the process shares the same lock.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace AlviVel.Common.Locking
{
    public class WaitLock
    {
        private static readonly SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Callers wait with no timeout. The slot is released in finally even when the function
        /// throws or returns null, and a nested RunOrWait inside a running function waits for a
        /// slot that is still held.
        /// </summary>
        public async Task<T> RunOrWait<T>(Func<Task<T>> task)
        {
            if (task == null) throw new ArgumentNullException(nameof(task), $"[NullGuard] {nameof(task)} is null.");
            
            await _semaphoreSlim.WaitAsync();

            try
            {
                var result = await task();
                if (result == null) throw new InvalidOperationException("[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<T> AlviVel.Common.Locking.WaitLock::RunOrWait(System.Func`1<System.Threading.Tasks.Task`1<T>>)' is null.");
                return result;
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }
    }
}
