using System;

namespace AlviVel.Common.Guards
{
    public static class NotNullExtensions
    {
        /// <summary>
        /// Returns the value unchanged, or throws when it is null.
        /// </summary>
        public static T NotNull<T>(this T value)
        {
            if (value == null)
                throw new InvalidOperationException("[NullGuard] Value of type " + typeof(T).Name + " is null.");
            return value;
        }
    }
}
