using System;

namespace AlviVel.Maybe
{
    /// <summary>
    /// Getting values into and out of Maybe. Members called by simple name through
    /// <c>using static</c> take an <c>in</c> parameter: extension methods cannot be called that way,
    /// and the <c>in</c> keeps the two forms apart as overloads.
    /// </summary>
    public static class MaybeConversions
    {
        /// <summary>Nothing of any Maybe type.</summary>
        public static MaybeNothing Nothing => MaybeNothing.Instance;

        /// <summary>Null becomes Nothing; anything else becomes Something.</summary>
        public static Maybe<T> ToMaybe<T>(this T value) =>
            value == null ? Maybe<T>.Nothing : new Maybe<T>(value);

        /// <summary>Function form of <see cref="ToMaybe{T}(T)"/>.</summary>
        public static Maybe<T> ToMaybe<T>(in T value) =>
            value == null ? Maybe<T>.Nothing : new Maybe<T>(value);

        /// <summary>A nullable struct becomes a Maybe of the underlying type.</summary>
        public static Maybe<T> ToMaybe<T>(this T? value) where T : struct =>
            value.HasValue ? new Maybe<T>(value.Value) : Maybe<T>.Nothing;

        /// <summary>A nullable struct becomes a Maybe of its converted value; null gives Nothing without converting.</summary>
        public static Maybe<TResult> ToMaybe<T, TResult>(this T? value, Func<T, TResult> convert) where T : struct =>
            value.HasValue ? convert(value.Value).ToMaybe() : Maybe<TResult>.Nothing;

        /// <summary>Same as ToMaybe: null becomes Nothing.</summary>
        public static Maybe<T> SomeNotNull<T>(this T value) => value.ToMaybe();

        public static T? ToNullable<T>(this Maybe<T> maybe) where T : struct =>
            maybe.HasValue ? maybe.Value : (T?)null;

        public static T ToNullableReference<T>(this Maybe<T> maybe) where T : class =>
            maybe.HasValue ? maybe.Value : null;
    }
}
