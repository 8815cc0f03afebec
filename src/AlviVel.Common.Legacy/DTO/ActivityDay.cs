using System;
using AlviVel.Common.Time;

namespace AlviVel.Common.Legacy.DTO
{
    /// <summary>
    /// One dog's activity totals for one local date.
    /// </summary>
    public class ActivityDay
    {
        public Guid DogId { get; set; }

        public Date Date { get; set; }

        public int Blocks { get; set; }

        public int TotalWalkMinutes { get; set; }

        public int TotalRunMinutes { get; set; }

        public int TotalPlayMinutes { get; set; }

        public int TotalRestMinutes { get; set; }

        public int TotalPotteringMinutes { get; set; }

        public int TotalCalories { get; set; }

        public double TotalDistance { get; set; }

        /// <summary>
        /// Root mean square of the block efforts.
        /// </summary>
        public double AggregatedEffort { get; set; }

        public double SumOfBlockEffortSquares { get; set; }

        public int UserGoal { get; set; }

        public int RecommendedGoal { get; set; }

        public double WeightKg { get; set; }

        /// <summary>
        /// Data times of the first and last block counted; null when no block has been added.
        /// </summary>
        public UtcTime EarliestDataTime { get; set; }

        public UtcTime LatestDataTime { get; set; }

        public UtcTime UpdateTime { get; set; }

        /// <summary>
        /// Minutes that count toward the goals: walking, running and playing.
        /// </summary>
        public int Activeness => TotalWalkMinutes + TotalRunMinutes + TotalPlayMinutes;

        public bool UserGoalAchieved => Activeness >= UserGoal;

        public bool RecommendedGoalAchieved => Activeness >= RecommendedGoal;
    }
}
