using System;

namespace AlviVel.Common.Shared
{
    /// <summary>
    /// Marks a parameter whose argument must not be null; the method checks it itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class NoNullArgumentAttribute : Attribute
    {
    }
}
