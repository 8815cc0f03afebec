/*
 * Read-only view of computed goal streaks; Current and Best are empty Maybes when no streak
 * qualifies.
 */
using System.Collections.Generic;
using AlviVel.Maybe;

namespace AlviVel.Common.Algorithms
{
	public interface IGoalStreaks
	{
		Maybe<GoalStreak> Current { get; }
		Maybe<GoalStreak> Best { get; }
		List<GoalStreak> All { get; }
	}
}
