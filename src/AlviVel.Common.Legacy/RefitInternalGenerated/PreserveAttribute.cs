/*
 * An internal marker attribute with two public boolean flags, AllMembers and Conditional, that can
 * be placed on types and members; it has no behavior of its own.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace RefitInternalGenerated {
	[ExcludeFromCodeCoverage]
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Delegate | AttributeTargets.Enum | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Struct)]
	internal sealed class PreserveAttribute : Attribute {
		public bool AllMembers;
		public bool Conditional;
	}
}
