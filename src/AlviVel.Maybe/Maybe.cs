using System;
using System.Collections.Generic;
using AlviVel.Maybe.Serialization;
using Newtonsoft.Json;

namespace AlviVel.Maybe
{
    /// <summary>
    /// An optional value: either Something holding a non-null value, or Nothing.
    /// A Maybe never holds null; wrapping null gives Nothing. Equality is by content, so every
    /// Nothing of the same type is equal to every other.
    /// </summary>
    [Serializable]
    [JsonConverter(typeof(MaybeJsonConverter))]
    public sealed class Maybe<T> : IEquatable<Maybe<T>>
    {
        public static readonly Maybe<T> Nothing = new Maybe<T>();

        private readonly T _value;

        /// <summary>Creates an empty Maybe, equal to <see cref="Nothing"/>.</summary>
        public Maybe()
        {
            HasValue = false;
            _value = default(T);
        }

        public Maybe(T value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value), "A Maybe cannot hold null; use Maybe<T>.Nothing.");
            HasValue = true;
            _value = value;
        }

        public static Maybe<T> None => Nothing;

        public bool HasValue { get; }

        public bool HasNoValue => !HasValue;

        public T Value
        {
            get
            {
                if (!HasValue)
                    throw new InvalidOperationException($"Maybe<{typeof(T).Name}> is Nothing and has no value.");
                return _value;
            }
        }

        /// <summary>Null becomes Nothing; any other value becomes Something.</summary>
        public static implicit operator Maybe<T>(T value) => value == null ? Nothing : new Maybe<T>(value);

        /// <summary>A Maybe of a Maybe flattens: Something(Something(x)) is Something(x), anything else is Nothing.</summary>
        public static implicit operator Maybe<T>(Maybe<Maybe<T>> nested) =>
            ReferenceEquals(nested, null) ? null : nested.HasValue ? nested.Value : Nothing;

        /// <summary>The untyped Nothing of <see cref="MaybeConversions.Nothing"/> becomes this type's Nothing.</summary>
        public static implicit operator Maybe<T>(MaybeNothing nothing) => Nothing;

        public bool Equals(Maybe<T> other)
        {
            if (ReferenceEquals(other, null))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            if (HasValue != other.HasValue)
                return false;
            return !HasValue || EqualityComparer<T>.Default.Equals(_value, other._value);
        }

        public override bool Equals(object obj) => obj is Maybe<T> other && Equals(other);

        public override int GetHashCode() => HasValue ? EqualityComparer<T>.Default.GetHashCode(_value) : 0;

        public static bool operator ==(Maybe<T> left, Maybe<T> right)
        {
            if (ReferenceEquals(left, null))
                return ReferenceEquals(right, null);
            return left.Equals(right);
        }

        public static bool operator !=(Maybe<T> left, Maybe<T> right) => !(left == right);

        public override string ToString() => HasValue ? $"Something({_value})" : "Nothing";
    }
}
