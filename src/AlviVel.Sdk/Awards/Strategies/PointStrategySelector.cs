/*
 * Turns a tariff group into the point strategy that calculates its points. The constructor rejects
 * a null for each of its six services and keeps them. GetStrategy then switches on the group's
 * Strategy and builds a new strategy object, handing each one the clock, both time zone services,
 * the IValvoLiodk instance and the group's ValidFrom. Only the goal streak strategy also receives
 * the streak algorithm, and only the daily goal strategy also receives the activity day accessor.
 * In the goal streak case, which derives from PointsStrategy, the IValvoLiodk instance loads the
 * dog's membership, and a missing membership gives no points rather than an error.
 */
namespace AlviVel.SDK.Awards.Strategies
{
    using System;
    using System.Collections.Generic;
    using AlviVel.Common.Algorithms;
    using AlviVel.Common.Awards;
    using AlviVel.Common.Awards.Strategies;
    using AlviVel.Common.Domain.Life.Tariffs;
    using AlviVel.Common.Time;
    using AlviVel.Common.Timezone;
    using AlviVel.Sdk;
    using AlviVel.Sdk.Awards.Strategies;

    /// <summary>
    /// Maps a tariff group's strategy to a point strategy. The group's ValidFrom is passed to each
    /// one as the earliest time points can count.
    /// </summary>
    public class PointStrategySelector : IStrategySelector<TariffGroup, IEnumerable<PointResult>>
    {
        /// <summary>
        /// These services are held for the selector's lifetime and passed into each strategy it
        /// builds, so every strategy from one selector reads the same clock and time zone services.
        /// </summary>
        private readonly ITimeNow _timeNow;
        /// <summary>
        /// Used only by the GoalStreak case.
        /// </summary>
        private readonly IGoalStreakAlgorithm _goalStreakAlgorithm;
        private readonly IPlatformTimeZone _platformTimeZone;
        private readonly ITimeZoneNameConverter _timeZoneNameConverter;
        /// <summary>
        /// Used only by the DailyGoal case; no other strategy built here receives it.
        /// </summary>
        private readonly IActivityDayDataAccessor _activityDayDataAccessor;
        private readonly IValvoLiodk _valvoLiodk;

        /// <summary>
        /// The parameter order here differs from the constructor calls below, which pass the clock
        /// first, then the platform time zone and the name converter. Each null check throws
        /// ArgumentNullException naming the parameter, and the checks run in parameter order, so
        /// only the first null argument is reported.
        /// </summary>
        public PointStrategySelector(IPlatformTimeZone platformTimeZone, ITimeZoneNameConverter timeZoneNameConverter, ITimeNow timeNow,
            IGoalStreakAlgorithm goalStreakAlgorithm, IActivityDayDataAccessor activityDayDataAccessor, IValvoLiodk valvoLiodk)
        {
            if (platformTimeZone == null)
            {
                throw new ArgumentNullException("platformTimeZone", "[NullGuard] platformTimeZone is null.");
            }

            if (timeZoneNameConverter == null)
            {
                throw new ArgumentNullException("timeZoneNameConverter", "[NullGuard] timeZoneNameConverter is null.");
            }

            if (timeNow == null)
            {
                throw new ArgumentNullException("timeNow", "[NullGuard] timeNow is null.");
            }

            if (goalStreakAlgorithm == null)
            {
                throw new ArgumentNullException("goalStreakAlgorithm", "[NullGuard] goalStreakAlgorithm is null.");
            }

            if (activityDayDataAccessor == null)
            {
                throw new ArgumentNullException("activityDayDataAccessor", "[NullGuard] activityDayDataAccessor is null.");
            }

            if (valvoLiodk == null)
            {
                throw new ArgumentNullException("valvoLiodk", "[NullGuard] valvoLiodk is null.");
            }

            // The fields are set only after all six checks pass, so a selector never exists with a
            // null service.
            _timeNow = timeNow;
            _goalStreakAlgorithm = goalStreakAlgorithm;
            _timeZoneNameConverter = timeZoneNameConverter;
            _platformTimeZone = platformTimeZone;
            _activityDayDataAccessor = activityDayDataAccessor;
            _valvoLiodk = valvoLiodk;
        }

        /// <summary>
        /// A new strategy instance is built on every call. Nothing is cached between tariff groups.
        /// </summary>
        public AwardedStrategy<IEnumerable<PointResult>> GetStrategy(TariffGroup tariffGroup)
        {
            // A null group throws here, before ValidFrom or Strategy is read.
            if (tariffGroup == null)
            {
                throw new ArgumentNullException("tariffGroup", "[NullGuard] tariffGroup is null.");
            }

            // Every branch uses the same ValidFrom. The membership start can still move the
            // effective start later inside each strategy.
            var validFrom = tariffGroup.ValidFrom;
            // No dog is known at selection time, so every per-dog condition is left to the
            // strategy's own calculation. Each case constructs a fresh object, so two calls with
            // the same group return distinct strategies that share only the injected services.
            switch (tariffGroup.Strategy)
            {
                // Only this case passes the streak algorithm, and it goes after validFrom in the
                // argument list.
                case TariffGroupStrategy.GoalStreak:
                    return new PointActivityGoalStreakStrategy(_timeNow, _platformTimeZone, _timeZoneNameConverter, _valvoLiodk,
                               validFrom, _goalStreakAlgorithm) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.SDK.Awards.Strategies.AwardedStrategy`1<System.Collections.Generic.IEnumerable`1<AlviVel.Common.Awards.PointResult>> AlviVel.SDK.Awards.Strategies.PointStrategySelector::GetStrategy(AlviVel.Common.Domain.Life.Tariffs.TariffGroup)' is null.");
                // This is the only case that takes the activity day accessor. Here validFrom comes
                // last, after the accessor, whereas in every other case it directly follows the
                // IValvoLiodk instance.
                case TariffGroupStrategy.DailyGoal:
                    return new DailyGoalStrategy(_timeNow, _platformTimeZone, _timeZoneNameConverter, _valvoLiodk, _activityDayDataAccessor, validFrom) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.SDK.Awards.Strategies.AwardedStrategy`1<System.Collections.Generic.IEnumerable`1<AlviVel.Common.Awards.PointResult>> AlviVel.SDK.Awards.Strategies.PointStrategySelector::GetStrategy(AlviVel.Common.Domain.Life.Tariffs.TariffGroup)' is null.");
                // This case and the next share DailyPointStrategy and differ only in their trigger
                // type and final integer argument.
                case TariffGroupStrategy.DailyHikeSessions:
                    // Hike sessions are assessed over a period of 1 day.
                    return new DailyPointStrategy(_timeNow, _platformTimeZone, _timeZoneNameConverter, _valvoLiodk, validFrom, TriggerType.DailyHikeSessions, 1) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.SDK.Awards.Strategies.AwardedStrategy`1<System.Collections.Generic.IEnumerable`1<AlviVel.Common.Awards.PointResult>> AlviVel.SDK.Awards.Strategies.PointStrategySelector::GetStrategy(AlviVel.Common.Domain.Life.Tariffs.TariffGroup)' is null.");
                case TariffGroupStrategy.WeeklySessionsFromValidFrom:
                    // Weekly sessions use the same daily strategy with a period of 7 days, counted
                    // from ValidFrom.
                    return new DailyPointStrategy(_timeNow, _platformTimeZone, _timeZoneNameConverter, _valvoLiodk, validFrom, TriggerType.WeeklySessions, 7) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.SDK.Awards.Strategies.AwardedStrategy`1<System.Collections.Generic.IEnumerable`1<AlviVel.Common.Awards.PointResult>> AlviVel.SDK.Awards.Strategies.PointStrategySelector::GetStrategy(AlviVel.Common.Domain.Life.Tariffs.TariffGroup)' is null.");
                // Both yearly cases share YearlyPointStrategy and differ only in trigger type and
                // final integer argument.
                case TariffGroupStrategy.DailyYearlyKms:
                    // Yearly distance is passed 1 as its last argument.
                    return new YearlyPointStrategy(_timeNow, _platformTimeZone, _timeZoneNameConverter, _valvoLiodk, validFrom, TriggerType.YearlyDistance, 1) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.SDK.Awards.Strategies.AwardedStrategy`1<System.Collections.Generic.IEnumerable`1<AlviVel.Common.Awards.PointResult>> AlviVel.SDK.Awards.Strategies.PointStrategySelector::GetStrategy(AlviVel.Common.Domain.Life.Tariffs.TariffGroup)' is null.");
                case TariffGroupStrategy.YearlyTimeGoal:
                    // Yearly time goal is passed 10 as its last argument, unlike the distance
                    // case.
                    return new YearlyPointStrategy(_timeNow, _platformTimeZone, _timeZoneNameConverter, _valvoLiodk, validFrom, TriggerType.YearlyDuration, 10) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.SDK.Awards.Strategies.AwardedStrategy`1<System.Collections.Generic.IEnumerable`1<AlviVel.Common.Awards.PointResult>> AlviVel.SDK.Awards.Strategies.PointStrategySelector::GetStrategy(AlviVel.Common.Domain.Life.Tariffs.TariffGroup)' is null.");
                case TariffGroupStrategy.AnalysesBoost:
                    // Lab analysis points use the always strategy, with no period argument.
                    return new AlwaysPointStrategy(_timeNow, _platformTimeZone, _timeZoneNameConverter, _valvoLiodk, validFrom, TriggerType.LabAnalyses) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.SDK.Awards.Strategies.AwardedStrategy`1<System.Collections.Generic.IEnumerable`1<AlviVel.Common.Awards.PointResult>> AlviVel.SDK.Awards.Strategies.PointStrategySelector::GetStrategy(AlviVel.Common.Domain.Life.Tariffs.TariffGroup)' is null.");
                // This case and the next take no integer argument, only validFrom and a trigger
                // type, and each has its own strategy class.
                case TariffGroupStrategy.MembershipAnniversaryBoost:
                    return new MembershipAnniversaryPointStrategy(_timeNow, _platformTimeZone, _timeZoneNameConverter, _valvoLiodk, validFrom, TriggerType.OwnerMembershipAnniversary) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.SDK.Awards.Strategies.AwardedStrategy`1<System.Collections.Generic.IEnumerable`1<AlviVel.Common.Awards.PointResult>> AlviVel.SDK.Awards.Strategies.PointStrategySelector::GetStrategy(AlviVel.Common.Domain.Life.Tariffs.TariffGroup)' is null.");
                case TariffGroupStrategy.DogBirthdayBoost:
                    return new DogBirthdayStrategy(_timeNow, _platformTimeZone, _timeZoneNameConverter, _valvoLiodk, validFrom, TriggerType.DogBirthday) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.SDK.Awards.Strategies.AwardedStrategy`1<System.Collections.Generic.IEnumerable`1<AlviVel.Common.Awards.PointResult>> AlviVel.SDK.Awards.Strategies.PointStrategySelector::GetStrategy(AlviVel.Common.Domain.Life.Tariffs.TariffGroup)' is null.");
                // The exception thrown here is a plain Exception, not an ArgumentException, so
                // callers that catch only argument errors will not handle an unmapped strategy.
                default:
                    // Any strategy value not listed here throws, so a newly added tariff strategy
                    // needs a case here.
                    throw new Exception($"Could not find strategy for {tariffGroup.Strategy}");
            }
        }
    }
}
