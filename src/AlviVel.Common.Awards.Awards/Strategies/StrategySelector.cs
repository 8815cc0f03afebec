/*
 * Maps a badge sequence's progress strategy type to a new progress strategy, passing the
 * sequence's ValidFrom and the injected time, time-zone and activity services. Each call builds a
 * fresh instance, the selector holds no state beyond its dependencies, and an unknown type throws.
 */
using System;
using AlviVel.Common.Algorithms;
using AlviVel.Common.Awards.Strategies;
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Enums;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;

namespace AlviVel.Common.Awards.Awards.Strategies
{
    public class StrategySelector : IStrategySelector<BadgeSequence, Progress>
    {
        private readonly ITimeNow _timeNow;
        private readonly IActivityDayDataAccessor _activityDayDataAccessor;
        private readonly ITimeZoneNameConverter _timeZoneNameConverter;
        private readonly IPlatformTimeZone _platformTimeZone;
        private readonly IGoalStreakAlgorithm _goalStreakAlgorithm;

        public StrategySelector(
            ITimeNow timeNow,
            IActivityDayDataAccessor activityDayDataAccessor,
            ITimeZoneNameConverter timeZoneNameConverter,
            IPlatformTimeZone platformTimeZone,
            IGoalStreakAlgorithm goalStreakAlgorithm)
        {
            _timeNow = timeNow;
            _activityDayDataAccessor = activityDayDataAccessor;
            _timeZoneNameConverter = timeZoneNameConverter;
            _platformTimeZone = platformTimeZone;
            _goalStreakAlgorithm = goalStreakAlgorithm;
        }

        /// <summary>
        /// Only ProgressStrategyType decides the choice; of the sequence's other members, only
        /// ValidFrom is passed on.
        /// </summary>
        public AwardedStrategy<Progress> GetStrategy(BadgeSequence badgeSequence)
        {
            switch (badgeSequence.ProgressStrategyType)
            {
                case ProgressStrategyType.SpecificActivityGoalStreak:
                    return new ActivityGoalStreakStrategy(badgeSequence.ValidFrom, _platformTimeZone, _timeZoneNameConverter, _goalStreakAlgorithm, _timeNow);
                case ProgressStrategyType.TotalDistanceTravelled:
                // Total distance and daily activity goal fall through to the same
                // DistanceStrategy, so both get identical constructor arguments.
                case ProgressStrategyType.DailyActivityGoal:
                    return new DistanceStrategy(_timeNow, badgeSequence.ValidFrom, _activityDayDataAccessor, _timeZoneNameConverter, _platformTimeZone);
                default:
                    // Unmapped types fail here, so a new type needs a case before it can be
                    // selected.
                    throw new Exception($"Could not find strategy for {badgeSequence.ProgressStrategyType}");
            }
        }
    }
}
