/*
 * Holds a fixed food range id, parsed afresh from its string on each read.
 */
using System;

namespace AlviVel.Common.Support.Food
{
	public static class FoodRangeIds
	{
		public static Guid AlviVel => Guid.Parse("11b7966f-c375-4575-8455-1103da270b7b");
	}
}
