/*
 * Wraps a list of dates on which a goal was met and exposes its length, its first and last entries
 * and the date the Nth day was reached. The list is held by reference, not copied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Domain;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Common.Algorithms
{
    public class GoalStreak
    {
        private readonly List<Date> _daysGoalAchieved;

        public GoalStreak(List<Date> daysGoalAchieved, bool stillActive)
        {
            if (daysGoalAchieved == null) throw new ArgumentNullException(nameof(daysGoalAchieved));

            _daysGoalAchieved = daysGoalAchieved;
            StillActive = stillActive;
        }

        public bool StillActive { get; }

        public int NumberOfDays => _daysGoalAchieved.Count;

        /// <summary>
        /// An ended streak reports 0 here, while NumberOfDays still gives its length.
        /// </summary>
        public int NumberOfCurrentStreakDays => StillActive ? NumberOfDays : 0;

        /// <summary>
        /// First and Last throw InvalidOperationException on an empty list.
        /// </summary>
        public Date StartedOn => _daysGoalAchieved.First();

        public Date CompletedOn => _daysGoalAchieved.Last();

        public Maybe<Date> AchievedOn(int numberOfDays)
        {
            // numberOfDays is 1-based, so 3 returns the third date. Values above the count give
            // Nothing, while 0 or below reach the indexer and throw ArgumentOutOfRangeException.
            return numberOfDays > NumberOfDays ? Maybe<Date>.Nothing : MaybeConversions.ToMaybe(_daysGoalAchieved[numberOfDays - 1]);
        }
    }
}
