/*
 * An internal marker attribute with no logic that can be placed on most kinds of type and member,
 * and is excluded from code coverage. Its two public boolean fields can be set as named arguments
 * where it is applied.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace AlviVel.Common.RefitInternalGenerated
{
    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class | AttributeTargets.Delegate | AttributeTargets.Enum | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Struct)]
    internal sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }
}
