/*
 * Maps a tariff group's strategy value to a newly built points strategy, handing every strategy
 * the same time, time-zone, life-retrieval and membership services plus the group's ValidFrom
 * time. Each call creates a fresh strategy object, and the selector keeps no per-call state beyond
 * its injected dependencies. Several tariff kinds share one strategy class and differ only in the
 * trigger type and count passed in. An unmapped strategy value ends in an exception rather than a
 * default strategy.
 */
using System;
using AlviVel.Common.Algorithms;
using AlviVel.Common.Awards.Strategies;
using AlviVel.Common.Awards.Awards.Services;
using AlviVel.Common.Domain.Life.Tariffs;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;

namespace AlviVel.Common.Awards.Awards.Strategies
{
    using System.Collections.Generic;

    /// <summary>
    /// Implements IStrategySelector for tariff groups, producing strategies whose results are
    /// sequences of PointResult.
    /// </summary>
    public class PointStrategySelector : IStrategySelector<TariffGroup, IEnumerable<PointResult>>
    {
        private readonly ITimeNow _timeNow;
        private readonly IGoalStreakAlgorithm _goalStreakAlgorithm;
        private readonly IPlatformTimeZone _platformTimeZone;
        private readonly ITimeZoneNameConverter _timeZoneNameConverter;
        private readonly IActivityDayDataAccessor _activityDayDataAccessor;
        private readonly IAlviVelLifeRetrievalService _lifeRetrievalService;
        private readonly IMembershipProvider _membershipProvider;

        /// <summary>
        /// Only stores the services; the goal streak algorithm and the activity day accessor are
        /// each used by one case, and the rest go to every strategy built.
        /// </summary>
        public PointStrategySelector(IPlatformTimeZone platformTimeZone, ITimeZoneNameConverter timeZoneNameConverter, ITimeNow timeNow, IGoalStreakAlgorithm goalStreakAlgorithm, IActivityDayDataAccessor activityDayDataAccessor, IAlviVelLifeRetrievalService lifeRetrievalService, IMembershipProvider membershipProvider)
        {
            _timeNow = timeNow;
            _goalStreakAlgorithm = goalStreakAlgorithm;
            _timeZoneNameConverter = timeZoneNameConverter;
            _platformTimeZone = platformTimeZone;
            _activityDayDataAccessor = activityDayDataAccessor;
            _lifeRetrievalService = lifeRetrievalService;
            _membershipProvider = membershipProvider;
        }

        public AwardedStrategy<IEnumerable<PointResult>> GetStrategy(TariffGroup tariffGroup)
        {
            // Read once and passed as validFrom to whichever strategy is built.
            var validFrom = tariffGroup.ValidFrom;

            switch (tariffGroup.Strategy)
            {
                case TariffGroupStrategy.SpecificActivityGoalStreak:
                    return new PointActivityGoalStreakStrategy(_timeNow, _platformTimeZone, _timeZoneNameConverter, _lifeRetrievalService, validFrom, _goalStreakAlgorithm, _membershipProvider);
                case TariffGroupStrategy.DailyActivityGoal:
                    return new DailyGoalStrategy(_timeNow, _platformTimeZone, _timeZoneNameConverter, _lifeRetrievalService, _activityDayDataAccessor, validFrom, _membershipProvider);
                case TariffGroupStrategy.AppDownloaded:
                    // App download and app launch differ only in trigger type, and both pass a
                    // count of 1.
                    return new DailyPointStrategy(_timeNow, _platformTimeZone, _timeZoneNameConverter, _lifeRetrievalService, validFrom, TriggerType.AppDownload, 1, _membershipProvider);
                case TariffGroupStrategy.AppLaunched:
                    return new DailyPointStrategy(_timeNow, _platformTimeZone, _timeZoneNameConverter, _lifeRetrievalService, validFrom, TriggerType.AppOpened, 1, _membershipProvider);
                case TariffGroupStrategy.WeeklyActivityGoal:
                    // The weekly goal reuses DailyPointStrategy with the daily-goal-achieved
                    // trigger and a count of 7 instead of a dedicated weekly class.
                    return new DailyPointStrategy(_timeNow, _platformTimeZone, _timeZoneNameConverter, _lifeRetrievalService, validFrom, TriggerType.DailyActivityGoalAchieved, 7, _membershipProvider);
                case TariffGroupStrategy.AnnualActivityGoal:
                    return new YearlyPointStrategy(_timeNow, _platformTimeZone, _timeZoneNameConverter, _lifeRetrievalService, validFrom, TriggerType.DogBirthday, 1, _membershipProvider);
                case TariffGroupStrategy.AnnualActivityGoalStreak:
                    // YearlyPointStrategy uses this 10 as years to add, so its range runs from the
                    // start of the dog's current local day to the start of the same date ten years
                    // later.
                    return new YearlyPointStrategy(_timeNow, _platformTimeZone, _timeZoneNameConverter, _lifeRetrievalService, validFrom, TriggerType.DailyActivityGoalAchieved3YearsInARow, 10, _membershipProvider);
                case TariffGroupStrategy.NewActivityData:
                    return new AlwaysPointStrategy(_timeNow, _platformTimeZone, _timeZoneNameConverter, _lifeRetrievalService, validFrom, TriggerType.NewActivityData, _membershipProvider);
                case TariffGroupStrategy.MembershipAnniversary:
                    return new MembershipAnniversaryPointStrategy(_timeNow, _platformTimeZone, _timeZoneNameConverter, _lifeRetrievalService, validFrom, TriggerType.MembershipAnniversary, _membershipProvider);
                case TariffGroupStrategy.DogBirthday:
                    return new DogBirthdayStrategy(_timeNow, _platformTimeZone, _timeZoneNameConverter, _lifeRetrievalService, validFrom, TriggerType.DogBirthday, _membershipProvider);
                default:
                    // Any enum value without a case, including one added later, throws here
                    // instead of falling back to some strategy.
                    throw new Exception($"Could not find strategy for {tariffGroup.Strategy}");
            }
        }
    }
}
