using System;
using System.Threading.Tasks;

namespace AlviVel.Maybe
{
    /// <summary>Running actions on a Maybe's value.</summary>
    public static class MaybeSideEffects
    {
        /// <summary>Runs the action on the value if there is one; returns the same Maybe.</summary>
        public static Maybe<T> Do<T>(this Maybe<T> maybe, Action<T> action)
        {
            if (maybe.HasValue)
                action(maybe.Value);
            return maybe;
        }

        /// <summary>Awaits the action on the value if there is one; completes at once otherwise.</summary>
        public static async Task Do<T>(this Maybe<T> maybe, Func<T, Task> action)
        {
            if (maybe.HasValue)
                await action(maybe.Value);
        }

        /// <summary>Awaits the Maybe, then runs the action on its value if there is one.</summary>
        public static async Task<Maybe<T>> Do<T>(this Task<Maybe<T>> maybeTask, Action<T> action) =>
            (await maybeTask).Do(action);

        /// <summary>Awaits the Maybe, then awaits the action on its value if there is one.</summary>
        public static async Task Do<T>(this Task<Maybe<T>> maybeTask, Func<T, Task> action) =>
            await (await maybeTask).Do(action);

        public static Task DoAsync<T>(this Maybe<T> maybe, Func<T, Task> action) =>
            maybe.Do(action);

        /// <summary>Runs <paramref name="something"/> on the value, or <paramref name="nothing"/> when there is none.</summary>
        public static void Match<T>(this Maybe<T> maybe, Action<T> something, Action nothing)
        {
            if (maybe.HasValue)
                something(maybe.Value);
            else
                nothing();
        }
    }
}
