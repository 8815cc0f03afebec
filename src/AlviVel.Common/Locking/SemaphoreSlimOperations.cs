/*
 * Runs work while holding a caller-supplied SemaphoreSlim, and gives up quietly if the semaphore
 * is not obtained within the timeout. The synchronous overload wraps its action in the async one
 * and blocks on it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace AlviVel.Common.Locking
{
    public class SemaphoreSlimOperations
    {
        private readonly SemaphoreSlim _semaphoreSlim;
        private readonly TimeSpan _timeout;

        public SemaphoreSlimOperations(SemaphoreSlim semaphoreSlim, TimeSpan timeout)
        {
            if (semaphoreSlim == null) throw new ArgumentNullException(nameof(semaphoreSlim), $"[NullGuard] {nameof(semaphoreSlim)} is null.");

            _semaphoreSlim = semaphoreSlim;
            _timeout = timeout;
        }
        
        public void TryThenRelease(Action action)
        {
            if (action == null) throw new ArgumentNullException(nameof(action), $"[NullGuard] {nameof(action)} is null.");
            
            // Blocks the calling thread until the async overload finishes. Task.Wait delivers
            // exceptions from the action wrapped in an AggregateException.
            TryThenRelease(async () => { action(); await Task.CompletedTask; }).Wait();
        }

        public async Task TryThenRelease(Func<Task> function)
        {
            if (function == null) throw new ArgumentNullException(nameof(function), $"[NullGuard] {nameof(function)} is null.");

            // The timeout starts now and cancels only the wait. The function gets no token, so
            // once started it runs to completion.
            using var tokenSource = new CancellationTokenSource(_timeout);
            var cancellationToken = tokenSource.Token;
            var acquired = false;

            // If the wait times out, the OperationCanceledException for this token is swallowed,
            // the function never runs and the caller sees a normal completion. Other exceptions,
            // including the function's, propagate.
            try
            {
                await _semaphoreSlim.WaitAsync(cancellationToken);
                acquired = true;
                await function();
            }
            catch (OperationCanceledException ex) when (ex.CancellationToken == cancellationToken)
            { }
            finally
            {
                // The acquired flag ensures a timed-out wait never releases a slot that this call
                // did not take.
                if (acquired) _semaphoreSlim.Release();
            }
        }
    }
}
