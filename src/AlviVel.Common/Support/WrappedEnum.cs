using System;
using Newtonsoft.Json;
using AlviVel.Common.Extensions;
using AlviVel.Common.Serialisation;

namespace AlviVel.Common.Support
{
    /// <summary>
    ///     Wrapper type for using enums in dynamically typed environments.
    /// </summary>
    /// <remarks>
    ///     Ensure all other usages of enum provide implicit conversions to WrappedEnum<T> types.
    /// </remarks>
    /// <typeparam name="T">The enum type to wrap.</typeparam>
    [TypeQualifierAlias("WrappedEnum")]
    [JsonConverter(typeof(WrappedEnumJsonConverter<>))]
    public class WrappedEnum<T> where T : struct, Enum
    {
        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="value">Enum value to wrap.</param>
        public WrappedEnum(T value)
        {
            Value = value;
            // Index holds the underlying numeric value of the enum, which is not its position in
            // the declaration order.
            Index = Convert.ToInt32(value);
        }

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="enumIndex">Enum index to wrap from which to derive the enum value.</param>
        /// <exception cref="ArgumentException">Enum type is not valud.</exception>
        [JsonConstructor]
        public WrappedEnum(int enumIndex) : this((T) Enum.ToObject(typeof(T), enumIndex))
        {
        }

        /// <summary>
        ///     Represents the unwrapped enum value.
        /// </summary>
        [JsonIgnore]
        public T Value { get; }

        /// <summary>
        ///     Represents the index of the enum value.
        /// </summary>
        public int Index { get; }

        /// <summary>
        ///     Wraps the given enum.
        /// </summary>
        /// <param name="instance">The value.</param>
        /// <returns>Wrapped value.</returns>
        public static implicit operator WrappedEnum<T>(T instance) => instance.Wrap() ??
                                                                      throw new InvalidOperationException(
                                                                          "[NullGuard] Return value of method 'AlviVel.Common.Support.WrappedEnum`1<T> AlviVel.Common.Support.WrappedEnum`1::op_Implicit(T)' is null.");

        /// <summary>
        ///     Unwraps the given wrapped enum.
        /// </summary>
        /// <param name="instance">The wrapped value.</param>
        /// <returns>Enum value.</returns>
        public static implicit operator T(WrappedEnum<T> instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }

            return instance.Value;
        }

        /// <summary>
        ///     Overriden so that we can compare wrapped enums to wrapped enums.
        /// </summary>
        /// <param name="obj">The object to compare.</param>
        /// <returns>True if tne object is equal to this wrapped enum.</returns>
        public override bool Equals(object obj)
        {
            // Comparing with null returns false.
            if (obj == null)
            {
                return false;
            }

            return obj is WrappedEnum<T> wrappedEnum && Equals(wrappedEnum);
        }

        /// <summary>
        ///     Compares if the index of the provided wrapped enum is the same as this one.
        /// </summary>
        /// <param name="other">The other wrapped enum to compare.</param>
        protected bool Equals(WrappedEnum<T> other)
        {
            // Equality and the hash use only Index, so two enum members that share a numeric value
            // are equal.
            return Index == other.Index;
        }

        /// <summary>
        ///     Gets the hash for the wrapped enum instance.
        /// </summary>
        /// <returns>Hash.</returns>
        public override int GetHashCode()
        {
            return Index;
        }
    }
}
