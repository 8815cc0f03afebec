using System;
using System.Runtime.CompilerServices;

namespace AlviVel.Common.Shared
{
    public static class NullGuardExtensions
    {
        /// <summary>
        /// Returns the value unchanged, or throws when it is null, naming the expression that gave it.
        /// </summary>
        public static T NullGuard<T>(this T value, [CallerArgumentExpression("value")] string name = null)
        {
            if (value == null)
                throw new ArgumentNullException(name, "[NullGuard] " + name + " is null.");
            return value;
        }
    }
}
