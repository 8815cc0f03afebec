/*
 * Converts in both directions between subscription platform type ids and ApplicationPlatform
 * values.
 */
using System;
using AlviVel.Common.Shared.Platform;

namespace AlviVel.Common.Support.Life
{
	public static class SubscriptionPlanPlatformExtensions
	{
		public static ApplicationPlatform Platform(this Guid subscriptionPlatformId)
		{
			if (subscriptionPlatformId == SubscriptionPlanPlatformTypeIds.Android) return ApplicationPlatform.Android;
			if (subscriptionPlatformId == SubscriptionPlanPlatformTypeIds.Ios) return ApplicationPlatform.Ios;
			if (subscriptionPlatformId == SubscriptionPlanPlatformTypeIds.Test) return ApplicationPlatform.Test;
			// Any Guid that matches none of the three known ids, including Guid.Empty, yields
			// Unknown.
			return ApplicationPlatform.Unknown;	
		} 
		 
		public static Guid PlatformTypeId(this ApplicationPlatform applicationPlatform)
		{
			if (applicationPlatform == ApplicationPlatform.Android) return SubscriptionPlanPlatformTypeIds.Android;
			if (applicationPlatform == ApplicationPlatform.Ios) return SubscriptionPlanPlatformTypeIds.Ios;
			if (applicationPlatform == ApplicationPlatform.Test) return SubscriptionPlanPlatformTypeIds.Test;
			// Unknown and any other platform fall back to the Android id, so
			// Platform(PlatformTypeId(Unknown)) returns Android, not Unknown.
			return SubscriptionPlanPlatformTypeIds.Android;
		} 
	}
}
