/*
 * Declares tariff grouping strategies, where several later names are aliases that share an earlier
 * member's ordinal instead of adding new values.
 */
namespace AlviVel.Common.Domain.Life.Tariffs
{
    /// <summary>
    /// Names the strategy used to group tariff line items. Members are stored by ordinal, so append
    /// new values rather than reordering.
    /// </summary>
    public enum TariffGroupStrategy
    {
        /// <summary>
        /// FetchDataStrategy is 0 and each following member counts up by one, so
        /// AnnualActivityGoalStreak is 14.
        /// </summary>
        FetchDataStrategy,
        ActivityDailyGoal,
        ActivityGoalStreak,
        WeightMeasurement,
        IdealWeightChangeStrategy,
        AddPhotoStrategy,
        RefurFriendStrategy,
        DogBirthDayStrategy,
        AnniversaryStrategy,
        LocationMonitorActiveStrategy,
        AppDownloaded,
        AppLaunched,
        WeeklyActivityGoal,
        AnnualActivityGoal,
        AnnualActivityGoalStreak,
        /// <summary>
        /// Aliases reuse existing ordinals, so NewActivityData equals 0 and MembershipAnniversary
        /// equals 8.
        /// </summary>
        NewActivityData = FetchDataStrategy,
        DailyActivityGoal = ActivityDailyGoal,
        SpecificActivityGoalStreak = ActivityGoalStreak,
        DogBirthday = DogBirthDayStrategy,
        MembershipAnniversary = AnniversaryStrategy,
        /// <summary>
        /// Set explicitly to 15 because, left implicit, it would follow MembershipAnniversary as 9
        /// and collide with LocationMonitorActiveStrategy; the next four members run 16 to 19.
        /// </summary>
        DailyHikeSessions = AnnualActivityGoalStreak + 1,
        WeeklySessionsFromValidFrom,
        DailyYearlyKms,
        YearlyTimeGoal,
        AnalysesBoost,
        /// <summary>
        /// These are aliases too and add no new ordinals.
        /// </summary>
        GoalStreak = ActivityGoalStreak,
        DailyGoal = ActivityDailyGoal,
        MembershipAnniversaryBoost = AnniversaryStrategy,
        DogBirthdayBoost = DogBirthDayStrategy
    }
}
