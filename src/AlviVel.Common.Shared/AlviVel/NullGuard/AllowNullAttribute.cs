using System;

namespace AlviVel.NullGuard
{
    /// <summary>
    /// Marks a field, property, parameter or return value that may be null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class AllowNullAttribute : Attribute
    {
    }
}
