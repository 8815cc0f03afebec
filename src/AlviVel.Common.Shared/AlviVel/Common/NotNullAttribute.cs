using System;

namespace AlviVel.Common
{
    /// <summary>
    /// Marks something that must not be null. Code anywhere under AlviVel.Common finds this one
    /// first, so it takes every target that [NotNull] is written on there.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}
