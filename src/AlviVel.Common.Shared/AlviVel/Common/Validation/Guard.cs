using System;

namespace AlviVel.Common.Validation
{
    public static class Guard
    {
        /// <summary>
        /// Returns the value so that a constructor can check and assign in one step.
        /// </summary>
        public static T AgainstNull<T>(T value, string name)
        {
            if (value == null)
                throw new ArgumentNullException(name, "[NullGuard] " + name + " is null.");
            return value;
        }
    }
}
