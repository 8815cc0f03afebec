/*
 * Forwards each call to Xamarin.Essentials MainThread. BeginInvokeOnMainThread queues the action
 * without waiting, while the async overloads complete once the action or task has finished on the
 * main thread, and the generic one returns the task's result.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Mobile.Interfaces.Threading;
using Xamarin.Essentials;

namespace AlviVel.Mobile.UI.Services.Threading
{
    public class XamarinEssentialsMainThreadInvoker : IMainThreadInvoker
    {
        public void BeginInvokeOnMainThread(Action action) => MainThread.BeginInvokeOnMainThread(action);

        public async Task InvokeOnMainThreadAsync(Action action)
        {
            await MainThread.InvokeOnMainThreadAsync(action);
        }

        public async Task InvokeOnMainThreadAsync(Func<Task> task)
        {
            await MainThread.InvokeOnMainThreadAsync(task);
        }

        public async Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> task)
        {
            return await MainThread.InvokeOnMainThreadAsync(task);
        }
    }
}
