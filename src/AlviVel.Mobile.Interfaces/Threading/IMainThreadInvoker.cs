/*
 * Runs work on the main thread, either without waiting or as an awaitable Task, for plain actions,
 * async tasks and tasks that return a value.
 */
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Interfaces.Threading
{
    public interface IMainThreadInvoker
    {
        void BeginInvokeOnMainThread(Action action);
        Task InvokeOnMainThreadAsync(Action action);
        Task InvokeOnMainThreadAsync(Func<Task> task);
        Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> task);
    }
}
