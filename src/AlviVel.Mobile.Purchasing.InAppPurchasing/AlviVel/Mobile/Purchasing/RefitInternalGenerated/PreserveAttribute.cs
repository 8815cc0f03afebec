/*
 * Declares a marker attribute that can be put on classes, members, delegates, enums, interfaces
 * and structs; it carries no behaviour, only two public flags that any tool reading the attribute
 * by this name can inspect.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace AlviVel.Mobile.Purchasing.RefitInternalGenerated
{
    [SuppressMessage("ReSharper", "InconsistentNaming", Justification = "Pre-existing in third party library sources")]
    [SuppressMessage("ReSharper", "IdentifierTypo", Justification = "Pre-existing in third party library sources")]
    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Delegate | AttributeTargets.Enum | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Struct)]
    internal sealed class PreserveAttribute : Attribute
    {
        /// <summary>
        /// Public fields rather than properties; both default to false unless set as named
        /// arguments where the attribute is applied.
        /// </summary>
        public bool AllMembers;
        public bool Conditional;
    }
}
