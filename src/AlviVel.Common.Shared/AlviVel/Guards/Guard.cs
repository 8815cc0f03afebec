using System.Runtime.CompilerServices;
using AlviVel.Common.Shared;

namespace AlviVel.Guards
{
    public static class Guard
    {
        /// <summary>
        /// Returns the value unchanged, or throws when it is null.
        /// </summary>
        public static T NullGuard<T>(this T value, [CallerArgumentExpression("value")] string name = null)
        {
            return NullGuardExtensions.NullGuard(value, name);
        }
    }
}
