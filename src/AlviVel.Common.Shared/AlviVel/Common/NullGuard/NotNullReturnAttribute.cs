using System;

namespace AlviVel.Common.NullGuard
{
    /// <summary>
    /// Marks a method or property that never returns null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class NotNullReturnAttribute : Attribute
    {
    }
}
