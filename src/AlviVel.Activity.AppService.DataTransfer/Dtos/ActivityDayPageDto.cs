/*
 * Bundles what one activity day view needs: the legacy day record, step blocks for that day and
 * for the next, activity blocks and a NeedsFetch flag.
 */
using System.Collections.Generic;
using AlviVel.Common.Legacy.DTO;

namespace AlviVel.Activity.AppService.DataTransfer.Dtos
{
    public class ActivityDayPageDto
    {
        public ActivityDay ActivityDay { get; set; }
        public IEnumerable<StepBlockDto> StepBlocksForToday { get; set; }
        public IEnumerable<StepBlockDto> StepBlocksForNextDay { get; set; }
        public IEnumerable<ActivityBlock> ActivityBlocks { get; set; }
        public bool NeedsFetch { get; set; }
    }
}
