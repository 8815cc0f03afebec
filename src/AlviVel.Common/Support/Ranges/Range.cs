using System;
using System.Collections.Generic;
using AlviVel.Common.Extensions;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Extensions;

namespace AlviVel.Common.Support.Ranges
{
    /// <summary>
    ///     Encapsulates a range of valid values.
    /// </summary>
    /// <typeparam name="T">Minimum and maximum value holding type.</typeparam>
    public class Range<T> where T : IComparable, IComparable<T>
    {
        private readonly T _minimum;
        private readonly T _maximum;

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="minimum">The minimum value in the range.</param>
        /// <param name="maximum">The maximum value in the range.</param>
        /// <exception cref="ArgumentNullException">Thrown when either minimum or maximum parameters are null.</exception>
        /// <exception cref="ArgumentException">Thrown when the minimumthe is greater than maximum.</exception>
        public Range(T minimum, T maximum)
        {
            if (minimum == null)
            {
                throw new ArgumentNullException(nameof(minimum));
            }

            if (maximum == null)
            {
                throw new ArgumentNullException(nameof(maximum));
            }

            // A range with minimum equal to maximum is allowed and holds exactly one value.
            if (minimum.CompareTo(maximum) > 0)
            {
                throw new ArgumentException("Given minimum value greater than maximum value.");
            }

            _minimum = minimum;
            _maximum = maximum;
        }

        /// <summary>
        ///     Represents the minimum value in the range.
        /// </summary>
        public T Minimum => _minimum ??
                            throw new InvalidOperationException(
                                "[NullGuard] Return value of property 'T AlviVel.Common.Support.Ranges.Range`1::Minimum()' is null.");

        /// <summary>
        ///     Represents the maximum value in the range.
        /// </summary>
        public T Maximum => _maximum ??
                            throw new InvalidOperationException(
                                "[NullGuard] Return value of property 'T AlviVel.Common.Support.Ranges.Range`1::Maximum()' is null.");

        /// <summary>
        ///     Determines if the range contains the given value.
        /// </summary>
        /// <param name="comparable">The value to check.</param>
        /// <returns>True if the range contains the given value.</returns>
        /// <exception cref="ArgumentNullException">Thrown when the given parameter is null.</exception>
        public bool Contains(IComparable<T> comparable)
        {
            if (comparable == null)
            {
                throw new ArgumentNullException(nameof(comparable));
            }

            // Both bounds are inclusive, so a value equal to Minimum or Maximum is contained.
            return comparable.CompareTo(Minimum) >= 0 && !(comparable.CompareTo(Maximum) > 0);
        }

        /// <summary>
        ///     Determines if the range passed shares any overlap in values with this one.
        /// </summary>
        /// <param name="other">The other range to compare with.</param>
        /// <returns>True if the ranges overlap.</returns>
        /// <exception cref="ArgumentNullException">Thrown when the other parameter is null.</exception>
        public bool OverlapsWith(Range<T> other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            // The comparisons are strict, so ranges that only touch at an end point, such as 1–5
            // and 5–9, do not overlap. A single-value range never overlaps a range that only
            // shares that value.
            return Minimum.IsLessThan(other.Maximum) && Maximum.IsGreaterThan(other.Minimum);
        }

        /// <summary>
        ///     Checks if the ranges are equal (minimum and maximum values the same).
        /// </summary>
        /// <param name="obj">The object to check.</param>
        /// <returns>True if the ranges are equal.</returns>
        /// <exception cref="ArgumentNullException">Thrown when the object is null.</exception>
        public override bool Equals(object obj)
        {
            // Comparing with null throws instead of returning false.
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            return obj is Range<T> range &&
                   EqualityComparer<T>.Default.Equals(Minimum, range.Minimum) &&
                   EqualityComparer<T>.Default.Equals(Maximum, range.Maximum);
        }

        /// <summary>
        ///     Gets the hash value for the range.
        /// </summary>
        /// <returns>Hash code for range.</returns>
        public override int GetHashCode()
        {
            var hashCode = 913158992;
            hashCode = hashCode*-1521134295 + EqualityComparer<T>.Default.GetHashCode(Minimum);
            hashCode = hashCode*-1521134295 + EqualityComparer<T>.Default.GetHashCode(Maximum);
            return hashCode;
        }
    }
}
