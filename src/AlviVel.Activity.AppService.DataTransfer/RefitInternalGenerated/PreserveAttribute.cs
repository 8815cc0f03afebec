using System;
using System.Diagnostics.CodeAnalysis;

namespace AlviVel.ActivityService.DataTransfer.RefitInternalGenerated 
{ 
    /// <summary> 
    /// Used by Refit to prevent the linker from removing unused code.
    /// </summary> 
    [ExcludeFromCodeCoverage] 
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface | AttributeTargets.Event | AttributeTargets.Constructor | AttributeTargets.Delegate | AttributeTargets.Enum)] 
    internal sealed class PreserveAttribute : Attribute 
    { 
        /// <summary>
        /// Both fields only need to exist for the linker to recognise the attribute; nothing here
        /// reads them.
        /// </summary>
        public bool AllMembers;
        public bool Conditional;
    } 
}
