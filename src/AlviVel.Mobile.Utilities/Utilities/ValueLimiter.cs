using System;

namespace AlviVel.Mobile.Utilities.Utilities
{
    public static class ValueLimiter
    {
        /// <summary>
        /// min when value is below min, max when above it, otherwise value.
        /// </summary>
        public static T Clamp<T>(this T value, T min, T max) where T : IComparable<T>
        {
            if (value.CompareTo(min) < 0)
            {
                return min;
            }

            if (value.CompareTo(max) > 0)
            {
                return max;
            }

            return value;
        }
    }
}
