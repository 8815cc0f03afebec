/*
 * Defines the Guid ids for the iOS, Android and test subscription platforms, which the platform
 * extension methods map to and from.
 */
using System;

namespace AlviVel.Common.Support.Life
{
	public static class SubscriptionPlanPlatformTypeIds
	{
		public static Guid Ios = Guid.Parse("5b0246ee-d9f7-4535-8248-006d47112152");

		public static Guid Android = Guid.Parse("2b794246-65e2-425c-ad67-cd5a40460fb0");

		public static Guid Test = Guid.Parse("fc6da400-062f-4663-b3b4-5b5592f525c3");
	}
}
