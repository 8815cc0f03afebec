using System;

namespace AlviVel.Maybe
{
    /// <summary>
    /// Select, SelectMany and Where, so Maybe works with LINQ query syntax. The <c>in</c> overload of
    /// Select is the function form for callers that import this class with <c>using static</c>.
    /// </summary>
    public static class MaybeLinq
    {
        /// <summary>Maps the value; a null result gives Nothing.</summary>
        public static Maybe<TResult> Select<T, TResult>(this Maybe<T> maybe, Func<T, TResult> selector) =>
            maybe.HasValue ? selector(maybe.Value).ToMaybe() : Maybe<TResult>.Nothing;

        public static Maybe<TResult> Select<T, TResult>(in Maybe<T> maybe, Func<T, TResult> selector) =>
            maybe.Select(selector);

        public static Maybe<TResult> SelectMany<T, TResult>(this Maybe<T> maybe, Func<T, Maybe<TResult>> selector) =>
            maybe.HasValue ? selector(maybe.Value) : Maybe<TResult>.Nothing;

        public static Maybe<TResult> SelectMany<T, TIntermediate, TResult>(
            this Maybe<T> maybe,
            Func<T, Maybe<TIntermediate>> intermediateSelector,
            Func<T, TIntermediate, TResult> resultSelector)
        {
            if (!maybe.HasValue)
                return Maybe<TResult>.Nothing;
            var intermediate = intermediateSelector(maybe.Value);
            return intermediate.HasValue
                ? resultSelector(maybe.Value, intermediate.Value).ToMaybe()
                : Maybe<TResult>.Nothing;
        }

        /// <summary>Same as the one-selector SelectMany.</summary>
        public static Maybe<TResult> FlatMap<T, TResult>(this Maybe<T> maybe, Func<T, Maybe<TResult>> selector) =>
            maybe.SelectMany(selector);

        public static Maybe<T> Where<T>(this Maybe<T> maybe, Func<T, bool> predicate) =>
            maybe.HasValue && predicate(maybe.Value) ? maybe : Maybe<T>.Nothing;
    }
}
