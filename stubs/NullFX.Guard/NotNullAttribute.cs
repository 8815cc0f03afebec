// Stand-in for the NullFX.Guard package: only the parameter attribute the code uses.
using System;

namespace NullFX.Guard
{
    /// <summary>
    /// Marks a parameter that must not be null. It carries no checking of its own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}
