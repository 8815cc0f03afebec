using System;

namespace AlviVel.Maybe
{
    /// <summary>Leaving Maybe: the value, or something else when there is none.</summary>
    public static class MaybeReturns
    {
        public static T OrElse<T>(this Maybe<T> maybe, T otherwise) =>
            maybe.HasValue ? maybe.Value : otherwise;

        /// <summary>The fallback is only evaluated when there is no value.</summary>
        public static T OrElse<T>(this Maybe<T> maybe, Func<T> otherwise) =>
            maybe.HasValue ? maybe.Value : otherwise();

        public static T OrElseDefault<T>(this Maybe<T> maybe) =>
            maybe.HasValue ? maybe.Value : default(T);

        /// <summary>The value, or the exception made by the factory is thrown.</summary>
        public static T OrThrow<T>(this Maybe<T> maybe, Func<Exception> exception) =>
            maybe.HasValue ? maybe.Value : throw exception();

        /// <summary>Maps the value when there is one, otherwise evaluates the fallback.</summary>
        public static TResult SelectOrElse<T, TResult>(this Maybe<T> maybe, Func<T, TResult> selector, Func<TResult> otherwise) =>
            maybe.HasValue ? selector(maybe.Value) : otherwise();
    }
}
