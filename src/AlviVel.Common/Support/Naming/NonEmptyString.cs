using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using AlviVel.Common.Extensions;
using AlviVel.Common.Serialisation;

namespace AlviVel.Common.Support.Naming
{
    /// <summary>
    ///     A string which is not empty.
    /// </summary>
    [TypeQualifierAlias("NonEmptyString")]
    public class NonEmptyString : IEquatable<NonEmptyString>
    {
        private readonly string _value;

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="value">The string value represent.</param>
        /// <exception cref="ArgumentNullException">Thrown if the value provided is null.</exception>
        /// <exception cref="ArgumentException">Thrown when the value provided is empty.</exception>
        [JsonConstructor]
        public NonEmptyString(string value)
        {
            // The base constructor runs before derived constructor checks, so subclasses see this
            // null check first.
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // Emptiness is decided by the IsEmpty extension, so whether whitespace-only values
            // pass depends on it.
            if (value.IsEmpty())
            {
                throw new ArgumentException("Value cannot be empty");
            }

            _value = value;
        }

        /// <summary>
        ///     The string value.
        /// </summary>
        public string Value => _value ?? throw new InvalidOperationException(
                                   "[NullGuard] Return value of property 'System.String AlviVel.Common.Support.Naming.NonEmptyString::Value()' is null.");

        /// <summary>
        ///     Extracts the underlying string value.
        /// </summary>
        /// <param name="nonEmptyString">The NonEmptyString instance to extract from.</param>
        /// <returns>The underlying string value.</returns>
        public static implicit operator string(NonEmptyString nonEmptyString)
        {
            if (nonEmptyString == null)
            {
                throw new ArgumentNullException(nameof(nonEmptyString));
            }

            return nonEmptyString.Value ?? throw new InvalidOperationException(
                       "[NullGuard] Return value of method 'System.String AlviVel.Common.Support.Naming.NonEmptyString::op_Implicit(AlviVel.Common.Support.Naming.NonEmptyString)' is null.");
        }

        /// <summary>
        ///     Overrides the equality comparer to check if the object is of the same type and identical value.
        /// </summary>
        /// <param name="obj">The object to be compared.</param>
        /// <returns>True if they share the same type and value, otherwise false.</returns>
        public override bool Equals(object obj)
        {
            // Comparing with null throws instead of returning false.
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            // The as cast also accepts subclasses, so an IdentifierString and a TimeZoneName with
            // the same text compare equal.
            return Equals(obj as NonEmptyString);
        }

        /// <summary>
        ///     Checks if two NonEmptyStrings are equivalent.
        /// </summary>
        /// <param name="other">Value to compare with.</param>
        /// <returns>True if the NonEmptyStrings are equal.</returns>
        public bool Equals(NonEmptyString other)
        {
            return other != null &&
                   Value == other.Value;
        }

        /// <summary>
        ///     Gets the hashcode for this unique instance.
        /// </summary>
        public override int GetHashCode()
        {
            // Value is mixed in twice. The hash still depends only on Value, which is consistent
            // with Equals.
            var hashCode = -444220657;
            hashCode = hashCode*-1521134295 + EqualityComparer<string>.Default.GetHashCode(Value);
            return hashCode*-1521134295 + EqualityComparer<string>.Default.GetHashCode(Value);
        }

        /// <summary>
        ///     Returns the value of this NonEmptyString.
        /// </summary>
        /// <returns>The string value.</returns>
        public override string ToString() => Value ?? throw new InvalidOperationException(
                                                 "[NullGuard] Return value of method 'System.String AlviVel.Common.Support.Naming.NonEmptyString::ToString()' is null.");
    }
}
