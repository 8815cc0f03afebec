using System.Collections.Generic;
using AlviVel.Common.Legacy.Domain;

namespace AlviVel.Mobile.Models
{
    /// <summary>
    /// One day of activity with its blocks and the step blocks of that day and the next.
    /// </summary>
    public class CombinedActivityDay
    {
        public ActivityDay ActivityDay { get; set; }
        public IEnumerable<StepBlock> StepBlocksForToday { get; set; } = new List<StepBlock>();
        public IEnumerable<StepBlock> StepBlocksForNextDay { get; set; } = new List<StepBlock>();
        public IEnumerable<ActivityBlock> ActivityBlocks { get; set; } = new List<ActivityBlock>();
        public bool NeedsFetch { get; set; }
    }
}
