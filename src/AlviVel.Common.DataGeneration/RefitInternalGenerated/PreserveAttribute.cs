/*
 * Declares a marker attribute allowed on most kinds of members. Nothing here reads its AllMembers
 * or Conditional fields, so any effect comes from tools that inspect it, and it is left out of
 * code coverage.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace AlviVel.Common.DataGeneration.RefitInternalGenerated
{
    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Delegate | AttributeTargets.Enum |
        AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Method |
        AttributeTargets.Property | AttributeTargets.Struct)]
    [ExcludeFromCodeCoverage]
    internal sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }
}
