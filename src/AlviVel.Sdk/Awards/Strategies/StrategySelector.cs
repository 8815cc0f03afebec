/*
 * Turns a badge sequence into the strategy that measures progress towards its badge. The
 * constructor rejects a null for each of five services and keeps them. GetStrategy then switches
 * on ProgressStrategyType and builds a new strategy, handing it the sequence's ValidFrom. Distance
 * sequences get a DistanceStrategy, which fetches the dog's step blocks, keeps those dated between
 * ValidFrom and now, and converts their step total into metres to compare with the target. Goal
 * streak sequences get the streak algorithm instead of the step blocks accessor.
 */
namespace AlviVel.SDK.Awards.Strategies
{
    using System;
    using AlviVel.Common.Algorithms;
    using AlviVel.Common.Awards;
    using AlviVel.Common.Awards.Strategies;
    using AlviVel.Common.Domain.Badges;
    using AlviVel.Common.Enums;
    using AlviVel.Common.Time;
    using AlviVel.Common.Timezone;

    /// <summary>
    /// Maps a badge sequence's progress strategy type to a progress strategy, using the sequence's
    /// own ValidFrom.
    /// </summary>
    public class StrategySelector : IStrategySelector<BadgeSequence, Progress>
    {
        /// <summary>
        /// The clock and time zone services go to both strategy kinds. The step blocks accessor is
        /// used only by the distance cases, and the streak algorithm only by the goal streak case.
        /// </summary>
        private readonly ITimeNow _timeNow;
        private readonly IStepBlocksAccessor _stepBlocksAccessor;
        private readonly ITimeZoneNameConverter _timeZoneNameConverter;
        private readonly IPlatformTimeZone _platformTimeZone;
        private readonly IGoalStreakAlgorithm _goalStreakAlgorithm;

        /// <summary>
        /// Each null check throws ArgumentNullException naming the parameter, in parameter order.
        /// </summary>
        public StrategySelector(ITimeNow timeNow, IStepBlocksAccessor stepBlocksAccessor, ITimeZoneNameConverter timeZoneNameConverter,
            IPlatformTimeZone platformTimeZone, IGoalStreakAlgorithm goalStreakAlgorithm)
        {
            if (timeNow == null)
            {
                throw new ArgumentNullException("timeNow", "[NullGuard] timeNow is null.");
            }

            if (stepBlocksAccessor == null)
            {
                throw new ArgumentNullException("stepBlocksAccessor", "[NullGuard] stepBlocksAccessor is null.");
            }

            if (timeZoneNameConverter == null)
            {
                throw new ArgumentNullException("timeZoneNameConverter", "[NullGuard] timeZoneNameConverter is null.");
            }

            if (platformTimeZone == null)
            {
                throw new ArgumentNullException("platformTimeZone", "[NullGuard] platformTimeZone is null.");
            }

            if (goalStreakAlgorithm == null)
            {
                throw new ArgumentNullException("goalStreakAlgorithm", "[NullGuard] goalStreakAlgorithm is null.");
            }

            _timeNow = timeNow;
            _stepBlocksAccessor = stepBlocksAccessor;
            _timeZoneNameConverter = timeZoneNameConverter;
            _platformTimeZone = platformTimeZone;
            _goalStreakAlgorithm = goalStreakAlgorithm;
        }

        /// <summary>
        /// Returns a new strategy on every call; no instance is cached per sequence.
        /// </summary>
        public AwardedStrategy<Progress> GetStrategy(BadgeSequence badgeSequence)
        {
            if (badgeSequence == null)
            {
                throw new ArgumentNullException("badgeSequence", "[NullGuard] badgeSequence is null.");
            }

            switch (badgeSequence.ProgressStrategyType)
            {
                // Goal streak progress needs no step blocks, only the clock, the time zone
                // services and the streak algorithm.
                case ProgressStrategyType.ActivityGoalStreak:
                    // Here ValidFrom is the first argument and the clock the last, the reverse of
                    // DistanceStrategy's order.
                    return new ActivityGoalStreakStrategy(badgeSequence.ValidFrom, _platformTimeZone, _timeZoneNameConverter, _goalStreakAlgorithm, _timeNow) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.SDK.Awards.Strategies.AwardedStrategy`1<AlviVel.Common.Awards.Progress> AlviVel.SDK.Awards.Strategies.StrategySelector::GetStrategy(AlviVel.Common.Domain.Badges.BadgeSequence)' is null.");
                // Both distance types share one strategy and differ only in the ValidFrom of their
                // sequence.
                case ProgressStrategyType.DistanceFromValidFrom:
                case ProgressStrategyType.TotalDistanceDriven:
                    // The sequence's ValidFrom becomes the lower bound of the step block filter.
                    // Blocks before it add nothing to the total, so a later ValidFrom counts fewer
                    // steps.
                    return new DistanceStrategy(_timeNow, badgeSequence.ValidFrom, _stepBlocksAccessor, _timeZoneNameConverter, _platformTimeZone) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.SDK.Awards.Strategies.AwardedStrategy`1<AlviVel.Common.Awards.Progress> AlviVel.SDK.Awards.Strategies.StrategySelector::GetStrategy(AlviVel.Common.Domain.Badges.BadgeSequence)' is null.");
            }

            // Any type without a case, including ones added later, ends here with an exception.
            throw new Exception($"Could not find strategy for {badgeSequence.ProgressStrategyType}");
        }
    }
}
