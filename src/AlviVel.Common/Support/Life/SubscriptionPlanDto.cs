/*
 * Settable data carrier for a subscription plan: who pays, when it expires, which product, which
 * dogs and which platform.
 */
using System;
using System.Collections.Generic;
using NullGuard;
using Newtonsoft.Json;
using AlviVel.Common.Shared.Platform;
using AlviVel.Common.Time;

namespace AlviVel.Common.Support.Life
{
	public class SubscriptionPlanDto
	{
		public Guid Id { get; set; }

		public Guid PayerId { get; set; }

		[NotNull]
		public Date ExpirationDate { get; set; }

		[NotNull]
		public SubscriptionPlanProduct Product { get; set; }

		public string PayerEmail { get; set; }

		/// <summary>
		/// May be null, so readers must check it before iterating the memberships.
		/// </summary>
		[AllowNull]
		public List<SubscriptionPlanMembershipDto> DogsInSubscriptionPlan { get; set; }

		public ApplicationPlatform Platform { get; set; }

		public string OrderReference { get; set; }
	}
}
