/*
 * Marker attribute that can be applied to almost any code element, excluded from coverage, with
 * all compiler warnings turned off for the file.
 */
#pragma warning disable

namespace AlviVel.Mobile.Models.RefitInternalGenerated
{
    using System;
	using global::System.Diagnostics.CodeAnalysis;

    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate)]
    
    internal sealed class PreserveAttribute : Attribute
    {
        #pragma warning disable 649
        /// <summary>
        /// Never assigned here; warning 649 about unassigned fields is muted around both.
        /// </summary>
        public bool AllMembers;
        public bool Conditional;
        #pragma warning restore 649
    }
}
