/*
 * Records one dog's membership in a plan and when it was added.
 */
using System;
using Newtonsoft.Json;
using AlviVel.Common.Time;

namespace AlviVel.Common.Support.Life
{
	public class SubscriptionPlanMembershipDto
	{
		public Guid DogId { get; set; }

		public UtcTime CreatedAt { get; set; }
	}
}
