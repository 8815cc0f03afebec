/*
 * Merges two ActivityMonth records into a new one, adding Blocks and goal-met counts and stamping
 * LastModified from the supplied clock.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.Models.Extensions
{
    public static class ActivityMonthExtensions
    {
        public static ActivityMonth MergeWith(this ActivityMonth initial, ActivityMonth second, ITimeNow timeNow)
        {
            // Date, DogId, CreatedAt and ServerModified come only from initial, and the values of
            // second for these are dropped; neither input is changed.
            var result = new ActivityMonth
            {
                Blocks = initial.Blocks + second.Blocks,
                CreatedAt = initial.CreatedAt,
                Date = initial.Date,
                DogId = initial.DogId,
                LastModified = timeNow.UtcNow,
                RecommendedGoalsMet = initial.RecommendedGoalsMet + second.RecommendedGoalsMet,
                ServerModified = initial.ServerModified,
                UserGoalsMet = initial.UserGoalsMet + second.UserGoalsMet
            };
            return result;
        }
    }
}
