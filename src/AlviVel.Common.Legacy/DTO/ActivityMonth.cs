using System;
using AlviVel.Common.Time;

namespace AlviVel.Common.Legacy.DTO
{
    /// <summary>
    /// Counts for one calendar month; Date is the first of the month.
    /// </summary>
    public class ActivityMonth
    {
        public Guid DogId { get; set; }

        public Date Date { get; set; }

        public int Blocks { get; set; }

        public int UserGoalsMet { get; set; }

        public int RecommendedGoalsMet { get; set; }

        public UtcTime UpdateTime { get; set; }
    }
}
