/*
 * Bounds a comparable value to an inclusive range: Clamp(12, 0, 10) gives 10, and Clamp(-1, 0, 10)
 * gives 0.
 */
using System;
namespace AlviVel.Mobile.Utilities
{
    public static class ValueLimiter
    {
        public static T Clamp<T>(T value, T min, T max) where T : IComparable<T>
        {
            if (value.CompareTo(min) < 0)
                return min;
            if (value.CompareTo(max) > 0)
                return max;

            return value;
        }
    }
}
