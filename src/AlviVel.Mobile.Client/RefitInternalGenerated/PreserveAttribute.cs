using System;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable 1591
namespace AlviVel.Mobile.Client.RefitInternalGenerated
{
    // Instructs the app platform's build tools not to strip members from these assemblies.
    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Delegate | AttributeTargets.Enum | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Struct)]
    internal sealed class PreserveAttribute : Attribute
    {
        /// <summary>
        /// Set as named arguments where the attribute is applied; no code here reads either field.
        /// </summary>
        public bool AllMembers;
        public bool Conditional;
    }
}
#pragma warning restore 1591
