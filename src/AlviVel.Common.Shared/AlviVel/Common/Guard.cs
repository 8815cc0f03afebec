using System;
using System.Linq.Expressions;

namespace AlviVel.Common
{
    /// <summary>
    /// Argument checks for code under AlviVel.Common. Its name hides AlviVel.Common.Guards.Guard
    /// there, so it also takes the lambda form that those callers use.
    /// </summary>
    public static class Guard
    {
        public static void NotNull<T>(T value, string name)
        {
            if (value == null)
                throw new ArgumentNullException(name, "[NullGuard] " + name + " is null.");
        }

        public static void NotNull<T>(Expression<Func<T>> reference)
        {
            Guards.Guard.NotNull(reference);
        }
    }
}
