/*
 * Readable comparison helpers over the non-generic IComparable: each rejects null on either side,
 * calls lhs.CompareTo(rhs) and tests only the sign of the result. For example, 3.IsLessThan(5)
 * gets a negative CompareTo result and returns true, while 5.IsLessThanOrEqualTo(5) gets zero and
 * also returns true.
 */
using System;

// ReSharper disable once CheckNamespace

namespace AlviVel.Common.Shared.Extensions
{
    public static class ComparableExtensions
    {
        public static bool IsEqualTo<T>(this T lhs, T rhs) where T : IComparable
        {
            // For value types these null checks never throw, and rhs reaches CompareTo as object
            // because the non-generic method takes object.
            if (lhs == null) throw new ArgumentNullException(nameof(lhs));
            if (rhs == null) throw new ArgumentNullException(nameof(rhs));
            // Equality here means CompareTo returns zero, which need not agree with Equals for
            // every type.
            return lhs.CompareTo(rhs) == 0;
        }

        public static bool IsNotEqualTo<T>(this T lhs, T rhs) where T : IComparable
        {
            if (lhs == null) throw new ArgumentNullException(nameof(lhs));
            if (rhs == null) throw new ArgumentNullException(nameof(rhs));
            return lhs.CompareTo(rhs) != 0;
        }

        public static bool IsGreaterThan<T>(this T lhs, T rhs) where T : IComparable
        {
            if (lhs == null) throw new ArgumentNullException(nameof(lhs));
            if (rhs == null) throw new ArgumentNullException(nameof(rhs));
            return lhs.CompareTo(rhs) > 0;
        }

        public static bool IsGreaterThanOrEqualTo<T>(this T lhs, T rhs) where T : IComparable
        {
            if (lhs == null) throw new ArgumentNullException(nameof(lhs));
            if (rhs == null) throw new ArgumentNullException(nameof(rhs));
            return lhs.CompareTo(rhs) >= 0;
        }

        public static bool IsLessThan<T>(this T lhs, T rhs) where T : IComparable
        {
            if (lhs == null) throw new ArgumentNullException(nameof(lhs));
            if (rhs == null) throw new ArgumentNullException(nameof(rhs));
            return lhs.CompareTo(rhs) < 0;
        }

        public static bool IsLessThanOrEqualTo<T>(this T lhs, T rhs) where T : IComparable
        {
            if (lhs == null) throw new ArgumentNullException(nameof(lhs));
            if (rhs == null) throw new ArgumentNullException(nameof(rhs));
            return lhs.CompareTo(rhs) <= 0;
        }
    }
}
