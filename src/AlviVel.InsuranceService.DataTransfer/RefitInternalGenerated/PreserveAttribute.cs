/*
 * Internal marker attribute that linkers which recognise PreserveAttribute by name use to keep
 * marked code from being trimmed. Compiler warnings are disabled for the whole file.
 */
#pragma warning disable
using System;
namespace AlviVel.InsuranceService.DataTransfer.RefitInternalGenerated{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Text;
    using global::System.Threading;
    using global::System.Threading.Tasks;
    
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.AttributeUsage(global::System.AttributeTargets.Class | global::System.AttributeTargets.Constructor | global::System.AttributeTargets.Delegate | global::System.AttributeTargets.Enum | global::System.AttributeTargets.Event | global::System.AttributeTargets.Field | global::System.AttributeTargets.Interface | global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Struct)]
    internal sealed class PreserveAttribute : global::System.Attribute {
        
        
        
        /// <summary>
        /// When true on a type, asks that all of its members be kept.
        /// </summary>
        public bool AllMembers;
        
        /// <summary>
        /// When true, keeps the member only if its containing type is kept.
        /// </summary>
        public bool Conditional;
    }
}
#pragma warning restore
