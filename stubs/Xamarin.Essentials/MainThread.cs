// Stands in for Xamarin.Essentials MainThread: dispatches through the Xamarin.Forms Device of the running platform.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        /// <summary>Runs the action at once when already on the main thread, else posts it there.</summary>
        public static void BeginInvokeOnMainThread(Action action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            if (Device.IsInvokeRequired)
                Device.BeginInvokeOnMainThread(action);
            else
                action();
        }

        public static Task InvokeOnMainThreadAsync(Action action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            return InvokeOnMainThreadAsync(() =>
            {
                action();
                return Task.FromResult(true);
            });
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> task)
        {
            if (task == null)
                throw new ArgumentNullException(nameof(task));

            return InvokeOnMainThreadAsync(async () =>
            {
                await task().ConfigureAwait(false);
                return true;
            });
        }

        /// <summary>
        /// Completes with the result of the task started on the main thread, or with its
        /// exception.
        /// </summary>
        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> task)
        {
            if (task == null)
                throw new ArgumentNullException(nameof(task));

            if (!Device.IsInvokeRequired)
            {
                try
                {
                    return task();
                }
                catch (Exception ex)
                {
                    // A task that throws before it returns gives a faulted task here, while
                    // Xamarin.Essentials lets that exception out of the call itself.
                    return Task.FromException<T>(ex);
                }
            }

            var completion = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    completion.SetResult(await task());
                }
                catch (OperationCanceledException)
                {
                    // Cancellation cancels the returned task here, while Xamarin.Essentials faults
                    // it with the exception instead.
                    completion.SetCanceled();
                }
                catch (Exception ex)
                {
                    completion.SetException(ex);
                }
            });
            return completion.Task;
        }
    }
}
