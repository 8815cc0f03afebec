/*
 * Works out a dog's daily-goal streaks from its stored activity days. GoalStreaks loads the days
 * in the requested window, sorts them and drops a final unmet day that can still be won. It then
 * takes candidate start dates from StreakStartDates and walks forward from each one in GoalStreak.
 * GoalStreak uses StillValidStreak to decide whether the missed days so far are covered by cheat
 * days. The resulting streaks, one per start date, go into a GoalStreaks collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using AlviVel.Common.Awards;
using AlviVel.Common.Awards.Strategies;
using AlviVel.Common.Domain;
using ActivityDay = AlviVel.Common.Legacy.DTO.ActivityDay;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;

namespace AlviVel.Common.Algorithms
{
	public class GoalStreakAlgorithm : IGoalStreakAlgorithm
	{
		private const int RegularCheatDayEarnPeriod = 30;
		private const int ExtraFirstCheatDayEarnPeriod = 7;

		private readonly IActivityDayDataAccessor _activityDayDataAccessor;

		public GoalStreakAlgorithm([NotNull]IActivityDayDataAccessor activityDayDataAccessor)
		{
			_activityDayDataAccessor = activityDayDataAccessor;
		}

		public async Task<IGoalStreaks> GoalStreaks([NotNull] Dog dog, [NotNull] Date validFrom, [NotNull] Date cutoffDate)
		{
			var activityDays = await _activityDayDataAccessor.GetActivityDays(dog);
			var activityDaysOldestFirst = activityDays
				.OrderBy(d => d.Date)
				.Where(d => d.Date <= cutoffDate && d.Date >= validFrom)
				.ToList();

			// Remove any incomplete days, unless there is no more time left to achieve goal
			var lastActivityDay = activityDaysOldestFirst.LastOrDefault();
			// Once that day is dropped, it is not counted as missed by the trailing-gap check in
			// GoalStreak when it is also the cutoff date.
			if (lastActivityDay != null && !lastActivityDay.UserGoalAchieved && HasTimeLeftToAchieveUserGoal(lastActivityDay))
			{
				activityDaysOldestFirst.RemoveAt(activityDaysOldestFirst.Count - 1);
			}

			var streakStartDates = StreakStartDates(activityDaysOldestFirst.ToList());
			return new GoalStreaks(streakStartDates.Select(startDate => GoalStreak(activityDaysOldestFirst, startDate, cutoffDate)));
		}

		private List<Date> StreakStartDates([NotNull] List<ActivityDay> activityDaysOldestFirst)
		{
			var startDates = new List<Date>();

			if (activityDaysOldestFirst.Any())
			{
				var previousDate = activityDaysOldestFirst.First().Date.AddDays(-1);
				bool shouldStartANewStreak = true;
				foreach (var activityDay in activityDaysOldestFirst)
				{
					// A start is allowed on the first day, after a missed day, or after unrecorded
					// days. Example: days 1, 2, 4 and 7 are met, day 3 is missed and days 5–6 are
					// absent, which gives starts 1, 4 and 7.
					if (activityDay.Date.NumberOfDaysSince(previousDate) - 1 > 0)
					{
						shouldStartANewStreak = true;
					}

					var goalAchieved = activityDay.UserGoalAchieved;
					if (goalAchieved && shouldStartANewStreak)
					{
						startDates.Add(activityDay.Date);
					}

					previousDate = activityDay.Date;
					shouldStartANewStreak = !goalAchieved;
				}
			}

			return startDates;
		}

		/// <summary>
		/// Missed days accumulate over the whole streak and are never reset, so cheat days work as
		/// one running allowance. Each day is tested before its own met count is added.
		/// </summary>
		private GoalStreak GoalStreak([NotNull]IEnumerable<ActivityDay> activityDaysOldestFirst, [NotNull]Date startDate, [NotNull]Date cutoffDate)
		{
			var olderActivityDays = activityDaysOldestFirst.SkipWhile(ad => ad.Date < startDate);

			// Calculated incrementally
			var daysMet = 0;
			var daysMissed = 0;
			var previousDate = startDate.AddDays(-1);
			var streakDays = new List<Date>();

			foreach (var activityDay in olderActivityDays)
			{
				// Unrecorded days between two entries count as missed; entries two days apart add
				// one.
				daysMissed = daysMissed + activityDay.Date.NumberOfDaysSince(previousDate) - 1;
				if (!activityDay.UserGoalAchieved)
				{
					++daysMissed;
				}

				if (!StillValidStreak(daysMet, daysMissed))
				{
					return new GoalStreak(streakDays, false);
				}

				if (activityDay.UserGoalAchieved)
				{
					streakDays.Add(activityDay.Date);
					++daysMet;
				}

				previousDate = activityDay.Date;
			}

			// Days strictly between the last entry and the cutoff also count as missed; this is
			// clamped at zero when the last entry falls on the cutoff. Example: a last entry on
			// Monday with a Thursday cutoff adds two.
			if (!StillValidStreak(daysMet, daysMissed + Math.Max(0, cutoffDate.NumberOfDaysSince(previousDate) - 1)))
			{
				return new GoalStreak(streakDays, false);
			}

			return new GoalStreak(streakDays, true);
		}

		private bool StillValidStreak(int daysGoalMet, int daysGoalMissed)
		{
			// Example: 6 met days earn no cheat days, so any miss ends the streak; 7 earn 1, 30
			// earn 2 and 60 earn 3.
			var cheatDaysEarned = (daysGoalMet >= ExtraFirstCheatDayEarnPeriod ? 1 : 0) + (daysGoalMet / RegularCheatDayEarnPeriod);
			return daysGoalMissed <= cheatDaysEarned;
		}

		private bool HasTimeLeftToAchieveUserGoal([NotNull]ActivityDay activityDay)
		{
			// 1440 is the minutes in a day. Example: 600 rest and 700 pottering minutes leave 140,
			// which is enough for a goal of 120 but not 150.
			var minutesRemainingUntilEndOfDay = 1440 - activityDay.TotalRestMinutes - activityDay.TotalPotteringMinutes;
			return minutesRemainingUntilEndOfDay >= activityDay.UserGoal;
		}
	}
}
