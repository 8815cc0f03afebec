/*
 * Holds the streaks found by GoalStreakAlgorithm and selects from them. Current is the active
 * streak with the most current streak days, Best is the one with the most days overall, and All
 * keeps the longest streak for each CompletedOn value.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using AlviVel.Maybe;

namespace AlviVel.Common.Algorithms
{
	public class GoalStreaks : IGoalStreaks
	{
		[NotNull] private List<GoalStreak> _goalStreaks;

		public GoalStreaks([NotNull] IEnumerable<GoalStreak> goalStreaks)
		{
			// Materialised once, so every property queries the same streaks without re-running the
			// upstream enumeration.
			_goalStreaks = goalStreaks.ToList();
		}

		public Maybe<GoalStreak> Current =>
			_goalStreaks.Where(gs => gs.StillActive).OrderByDescending(gs => gs.NumberOfCurrentStreakDays).FirstMaybe();

		public Maybe<GoalStreak> Best =>
			_goalStreaks.OrderByDescending(gs => gs.NumberOfDays).FirstMaybe();

		public List<GoalStreak> All =>
			_goalStreaks.GroupBy(gs => gs.CompletedOn).Select(grp => grp.OrderByDescending(gs => gs.NumberOfDays).First()).ToList();
	}
}
