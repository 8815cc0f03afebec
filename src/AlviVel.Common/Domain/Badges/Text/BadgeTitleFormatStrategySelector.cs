/*
 * Maps a BadgeTitleFormat value to the title strategy that formats it. The localisation provider
 * and the goal-streak formatter are injected once and handed to every strategy this selector
 * builds. DayCount gets both dependencies and Named gets only the provider. Any other value,
 * including an integer cast to the enum, is rejected.
 */
using System;
using AlviVel.Common.Awards;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Localisation;

namespace AlviVel.Common.Domain.Badges.Text
{
    public class BadgeTitleFormatStrategySelector : IConditionalSelector<BadgeTitleFormat, BadgeTitleFormatStrategy>
    {
        /// <summary>
        /// Shared by every strategy this selector creates; set once in the constructor.
        /// </summary>
        private readonly ILocalisationProvider _localisationProvider;
        private readonly IGoalStreakFormatter _goalStreakFormatter;

        /// <summary>
        /// Both dependencies are required even though only the DayCount branch uses the goal-streak
        /// formatter.
        /// </summary>
        public BadgeTitleFormatStrategySelector(ILocalisationProvider localisationProvider, IGoalStreakFormatter goalStreakFormatter)
        {
            if (localisationProvider == null)
            {
                throw new ArgumentNullException(nameof(localisationProvider));
            }
            
            if (goalStreakFormatter == null)
            {
                throw new ArgumentNullException(nameof(goalStreakFormatter));
            }
            
            _localisationProvider = localisationProvider;
            _goalStreakFormatter = goalStreakFormatter;
        }

        /// <summary>
        /// Each call builds a new strategy instance, so callers never share strategy objects
        /// between calls.
        /// </summary>
        public BadgeTitleFormatStrategy SelectUsing(BadgeTitleFormat format)
        {
            switch (format)
            {
                case BadgeTitleFormat.DayCount:
                    return new DayCountBadgeTitleFormatStrategy(_localisationProvider, _goalStreakFormatter)
                           ?? throw new InvalidOperationException();
                
                case BadgeTitleFormat.Named:
                    return new NamedBadgeTitleFormatStrategy(_localisationProvider)
                           ?? throw new InvalidOperationException();

                // Values with no case here end in ArgumentOutOfRangeException, which carries the
                // rejected value.
                default:
                    throw new ArgumentOutOfRangeException(
                        nameof(format),
                        format,
                        "Cannot select badge title formatting strategy");
            }
        }
    }
}
