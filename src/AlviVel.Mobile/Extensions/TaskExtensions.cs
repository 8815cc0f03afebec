/*
 * Races a task against Task.Delay to impose a timeout. If the task finishes first, the delay is
 * cancelled and the task's result or exception is returned; otherwise a TimeoutException is thrown
 * and the task is left running. The second overload cancels the caller's CancellationTokenSource
 * on success but never disposes it, so the caller owns it. Cancelling that source early ends the
 * delay, which surfaces as a TimeoutException.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Extensions
{
    // https://stackoverflow.com/questions/4238345/asynchronously-wait-for-taskt-to-complete-with-timeout
    // I would consider this more of a hack than a real implementation, so future developers beware..
    public static class TaskExtensions
    {
        public static async Task<TResult> TimeoutAfter<TResult>(this Task<TResult> task, TimeSpan timeout)
        {
            using (var timeoutCancellationTokenSource = new CancellationTokenSource())
            {
                // WhenAny completes with whichever task finishes first and does not throw, even if
                // that task faulted or was cancelled.
                var completedTask = await Task.WhenAny(task, Task.Delay(timeout, timeoutCancellationTokenSource.Token));
                if (completedTask == task)
                {
                    // Cancelling stops the pending delay timer once it is no longer needed.
                    timeoutCancellationTokenSource.Cancel();
                    return await task;  // Very important in order to propagate exceptions
                }
                else
                {
                    throw new TimeoutException("The operation has timed out.");
                }
            }
        }

        public static async Task<TResult> TimeoutAfter<TResult>(this Task<TResult> task, TimeSpan timeout, CancellationTokenSource timeoutCancellationTokenSource)
        {
            var completedTask = await Task.WhenAny(task, Task.Delay(timeout, timeoutCancellationTokenSource.Token));
            if (completedTask == task)
            {
                timeoutCancellationTokenSource.Cancel();
                return await task;  // Very important in order to propagate exceptions
            }
            else
            {
                throw new TimeoutException("The operation has timed out.");
            }
        }
    }
}
