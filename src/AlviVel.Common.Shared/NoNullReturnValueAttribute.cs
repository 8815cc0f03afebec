using System;

namespace AlviVel.Common.Shared
{
    /// <summary>
    /// Marks a method whose return value is never null.
    /// </summary>
    [AttributeUsage(AttributeTargets.ReturnValue)]
    public sealed class NoNullReturnValueAttribute : Attribute
    {
    }
}
