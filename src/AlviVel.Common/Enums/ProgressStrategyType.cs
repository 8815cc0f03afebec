/*
 * Names the kinds of progress strategy. The base members run from 0 to 8, and the later names are
 * aliases of earlier values.
 */
using AlviVel.Common.Serialisation;

namespace AlviVel.Common.Enums
{
    /// <summary>
    /// Kinds of progress strategy. NoStrategy stands for none.
    /// </summary>
    public enum ProgressStrategyType
    {
        DogProfileStrategy,
        FetchDataStreakStrategy,
        ActivityGoalStreakStrategy,
        DistanceUkStrategy,
        DistanceNotUkStrategy,
        BirthdayStrategy,
        DoggyLotteryStrategy,
        NoStrategy,
        DailyActivityGoal,
        /// <summary>
        /// Aliases add no values: TotalDistanceDriven and Distance both equal DistanceUkStrategy,
        /// 3, and DistanceOverTimePeriod equals DistanceNotUkStrategy, 4.
        /// </summary>
        SpecificActivityGoalStreak = ActivityGoalStreakStrategy,
        TotalDistanceTravelled = DistanceUkStrategy,
        ActivityGoalStreak = ActivityGoalStreakStrategy,
        TotalDistanceDriven = DistanceUkStrategy,
        DistanceFromValidFrom = DistanceNotUkStrategy,
        Distance = DistanceUkStrategy,
        DistanceOverTimePeriod = DistanceNotUkStrategy
    }
}
