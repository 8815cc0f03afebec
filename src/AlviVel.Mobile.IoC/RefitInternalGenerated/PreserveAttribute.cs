/*
 * Marker attribute with two public flag fields and no behaviour of its own. It can go on types,
 * members, delegates and events, but not on assemblies, parameters or return values, and it is
 * excluded from code coverage.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace AlviVel.Mobile.IoC.RefitInternalGenerated
{
    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Class |
                    AttributeTargets.Constructor |
                    AttributeTargets.Delegate |
                    AttributeTargets.Enum |
                    AttributeTargets.Event |
                    AttributeTargets.Field |
                    AttributeTargets.Interface |
                    AttributeTargets.Method |
                    AttributeTargets.Property |
                    AttributeTargets.Struct)]
    internal sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }
}
