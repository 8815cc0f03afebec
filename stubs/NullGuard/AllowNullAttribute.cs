// Stand-in for the NullGuard.Fody package: the attribute that lets a value be null.
using System;

namespace NullGuard
{
    /// <summary>
    /// Marks a parameter, return value, property or field that may be null. It carries no checking of its own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class AllowNullAttribute : Attribute
    {
    }
}
