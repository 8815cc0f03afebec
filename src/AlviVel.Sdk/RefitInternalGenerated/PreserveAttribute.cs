/*
 * Declares a marker attribute for classes, members, delegates, enums and structs. It carries two
 * flags, AllMembers and Conditional, and has no behaviour of its own. It is excluded from code
 * coverage.
 */
using System;
using System.Diagnostics.CodeAnalysis;

#nullable enable
#pragma warning disable CS1591
#pragma warning disable CS0108
#pragma warning disable CS8618

namespace AlviVel.Sdk.RefitInternalGenerated
{
    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Delegate | AttributeTargets.Enum | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Struct)]
    internal sealed class PreserveAttribute : global::System.Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }
}
