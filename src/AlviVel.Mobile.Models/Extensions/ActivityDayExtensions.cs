using System;
using AlviVel.Common.Domain;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.Models.Extensions
{
    /// <summary>
    /// Extensions to the ActivityDay model class
    /// </summary>
    public static class ActivityDayExtensions
    {
        /// <summary>
        /// Merges the activity day objects together for a singular day
        /// </summary>
        /// <param name="initial">The initial.</param>
        /// <param name="second">The second.</param>
        /// <param name="timeNow">The time now.</param>
        /// <returns></returns>
        public static ActivityDay MergeWith(this ActivityDay initial, ActivityDay second, ITimeNow timeNow)
        {
            // Counts and totals are added together. Identity, goals, weight and creation time come
            // from the first argument, and LastModified is set to now.
            var result = new ActivityDay
            {
                Blocks = initial.Blocks + second.Blocks,
                CreatedAt = initial.CreatedAt,
                Date = initial.Date,
                DogId = initial.DogId,
                LastModified = timeNow.UtcNow,
                RecommendedGoal = initial.RecommendedGoal,
                ServerModified = initial.ServerModified,
                TotalCalories = initial.TotalCalories + second.TotalCalories,
                TotalPlayMinutes = initial.TotalPlayMinutes + second.TotalPlayMinutes,
                TotalRestMinutes = initial.TotalRestMinutes + second.TotalRestMinutes,
                TotalRunMinutes = initial.TotalRunMinutes + second.TotalRunMinutes,
                TotalWalkMinutes = initial.TotalWalkMinutes + second.TotalWalkMinutes,
                TotalPotteringMinutes = initial.TotalPotteringMinutes + second.TotalPotteringMinutes,
                UserGoal = initial.UserGoal,
                AggregatedEffort = initial.AggregatedEffort + second.AggregatedEffort,
                TotalDistance = initial.TotalDistance + second.TotalDistance,
                TotalSteps = initial.TotalSteps + second.TotalSteps,
                WeightKg = initial.WeightKg
            };
            return result;
        }

        /// <summary>
        /// Gets a value indicating whether the date is today
        /// </summary>
        /// <param name="activityDay">The activity day.</param>
        /// <param name="timeNow">The time now.</param>
        /// <param name="platformTimeZone">The timezone service.</param>
        /// <returns>
        ///   <c>true</c> if [is today] [the specified activity day]; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">timeNow</exception>
        public static bool IsToday(this ActivityDay activityDay, ITimeNow timeNow, IPlatformTimeZone platformTimeZone)
        {
            // platformTimeZone is not checked, so a null value throws on access.
            if (timeNow == null)
                throw new ArgumentNullException(nameof(timeNow));

            // Days are compared by the local date in the platform time zone, not by UTC.
            return activityDay.Date == timeNow.LocalNow(platformTimeZone.PlatformTimeZone).Date;
        }
    }
}
