/*
 * Declares a sealed marker attribute, excluded from code coverage, that can be placed on
 * interfaces, classes, structs, enums, methods, properties, fields, events, delegates and
 * constructors. It has no behaviour of its own beyond its two public boolean fields. Warning 1591,
 * about missing XML comments, is switched off around it.
 */
#pragma warning disable 1591

namespace AlviVel.Common.Awards.RefitInternalGenerated
{
    using global::System;
    using global::System.Net.Http;

    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.AttributeUsage(global::System.AttributeTargets.Interface | global::System.AttributeTargets.Class | global::System.AttributeTargets.Struct | global::System.AttributeTargets.Enum | global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Field | global::System.AttributeTargets.Event | global::System.AttributeTargets.Delegate | global::System.AttributeTargets.Constructor)]
    sealed class PreserveAttribute : System.Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }
}
#pragma warning restore 1591
