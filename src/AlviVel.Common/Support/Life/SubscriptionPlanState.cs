/*
 * Represents a subscription plan state as a value keyed by a Guid, with five predefined states
 * exposed as static instances.
 */
using System;
using NullGuard;

namespace AlviVel.Common.Support.Life
{
	public class SubscriptionPlanState : IEquatable<SubscriptionPlanState>
	{ 
		/// <summary>
		/// States compare by Id alone, so a state built from this same Guid equals Active even
		/// though it is a different object.
		/// </summary>
		public static readonly SubscriptionPlanState Active      = new SubscriptionPlanState(Guid.Parse("99a4ad01-4283-402a-ae5a-8b96d06df1f6"));

		public static readonly SubscriptionPlanState Cancelled   = new SubscriptionPlanState(Guid.Parse("5c6a863f-ece8-45be-99a1-8fab8565639d"));

		public static readonly SubscriptionPlanState OnHold	     = new SubscriptionPlanState(Guid.Parse("e9e2b2c2-1cc0-4b32-836e-44b4914e5c0b"));

		public static readonly SubscriptionPlanState GracePeriod = new SubscriptionPlanState(Guid.Parse("84ff0126-5beb-4ed4-a54e-3b3cabaac76c"));

		public static readonly SubscriptionPlanState Expired	 = new SubscriptionPlanState(Guid.Parse("04b7eefb-0954-4af8-a3da-19b88d19f402"));

		
		public SubscriptionPlanState(Guid id) => Id = id;


		public Guid Id { get; set; }
		public bool Equals([AllowNull] SubscriptionPlanState other) => other != null && Id.Equals(other.Id);

		public override bool Equals([AllowNull] object obj)
		{
			if (obj == null) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((SubscriptionPlanState) obj);
		}

		/// <summary>
		/// Hashes on Id alone, matching Equals, which also compares only Id.
		/// </summary>
		public override int GetHashCode() => Id.GetHashCode();
	}
}
