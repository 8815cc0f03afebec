using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace AlviVel.Maybe
{
    /// <summary>Maybe combined with tasks.</summary>
    public static class MaybeAsync
    {
        /// <summary>Awaits the Maybe, then maps its value.</summary>
        public static async Task<Maybe<TResult>> Select<T, TResult>(this Task<Maybe<T>> maybeTask, Func<T, TResult> selector) =>
            (await maybeTask).Select(selector);

        /// <summary>Awaits the Maybe, then awaits the mapping of its value.</summary>
        public static async Task<Maybe<TResult>> Select<T, TResult>(this Task<Maybe<T>> maybeTask, Func<T, Task<TResult>> selector)
        {
            var maybe = await maybeTask;
            return maybe.HasValue ? (await selector(maybe.Value)).ToMaybe() : Maybe<TResult>.Nothing;
        }

        /// <summary>
        /// Lets a Maybe of a task be awaited: Something(task) gives Something(result), Nothing gives
        /// Nothing without waiting.
        /// </summary>
        public static TaskAwaiter<Maybe<T>> GetAwaiter<T>(this Maybe<Task<T>> maybeTask) =>
            Sequence(maybeTask).GetAwaiter();

        private static async Task<Maybe<T>> Sequence<T>(Maybe<Task<T>> maybeTask) =>
            maybeTask.HasValue ? (await maybeTask.Value).ToMaybe() : Maybe<T>.Nothing;
    }
}
