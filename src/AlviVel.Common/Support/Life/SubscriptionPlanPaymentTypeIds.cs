/*
 * Holds the default subscription payment type id as a static Guid.
 */
using System;

namespace AlviVel.Common.Support.Life
{
	public static class SubscriptionPlanPaymentTypeIds
	{
		public static Guid Default = Guid.Parse("2d8c5685-2b24-4538-bd39-491831f89e9b");
	}
}
