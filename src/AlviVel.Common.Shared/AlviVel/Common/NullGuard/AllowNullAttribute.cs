using System;

namespace AlviVel.Common.NullGuard
{
    /// <summary>
    /// Marks a parameter, return value or property that may be null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public sealed class AllowNullAttribute : Attribute
    {
    }
}
