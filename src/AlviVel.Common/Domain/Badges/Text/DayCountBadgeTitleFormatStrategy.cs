/*
 * Formats a day-count badge title by reading the badge target as a whole number of days and
 * passing it to the injected goal-streak formatter. Localisation is used only by the base class.
 */
using System;
using AlviVel.Common.Awards;
using AlviVel.Common.Localisation;

namespace AlviVel.Common.Domain.Badges.Text
{
    public class DayCountBadgeTitleFormatStrategy : BadgeTitleFormatStrategy
    {
        private readonly IGoalStreakFormatter _goalStreakFormatter;
        
        public DayCountBadgeTitleFormatStrategy(ILocalisationProvider localisationProvider, IGoalStreakFormatter goalStreakFormatter)
            : base(localisationProvider)
        {
            if (localisationProvider == null)
            {
                throw new ArgumentNullException(nameof(localisationProvider));
            }
            
            if (goalStreakFormatter == null)
            {
                throw new ArgumentNullException(nameof(goalStreakFormatter));
            }
            
            _goalStreakFormatter = goalStreakFormatter;
        }
        
        /// <summary>
        /// A null badge is rejected before its target is read.
        /// </summary>
        public override string Format(Badge badge)
        {
            if (badge == null)
            {
                throw new ArgumentNullException(nameof(badge));
            }
            
            // The target must hold an int; the goal-streak formatter decides the wording for that
            // count.
            var days = badge.Target.As<int>();
            return _goalStreakFormatter.Format(days);
        }
    }
}
