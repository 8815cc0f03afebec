using System;
using System.Diagnostics.CodeAnalysis;

namespace AlviVel.Mobile.Interfaces.RefitInternalGenerated
{
    /// <summary>
    /// Refit looks for an attribute with this name to keep members from being stripped by the
    /// linker; the namespace name suggests a Refit-generated copy.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class|AttributeTargets.Constructor|AttributeTargets.Delegate|AttributeTargets.Enum|AttributeTargets.Event|AttributeTargets.Field|AttributeTargets.Interface|AttributeTargets.Method|AttributeTargets.Property|AttributeTargets.Struct)]
    [ExcludeFromCodeCoverage]
    internal sealed class PreserveAttribute : Attribute
    {
        //
        // Summary:
        //     Flag to preserve all members in the current type or nested ones
        public bool AllMembers;

        //
        // Summary:
        //     Flag to preserve members conditionally
        public bool Conditional;
    }
}
