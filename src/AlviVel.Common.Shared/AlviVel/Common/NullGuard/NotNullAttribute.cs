using System;

namespace AlviVel.Common.NullGuard
{
    /// <summary>
    /// Marks a method, parameter or property whose value must not be null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}
