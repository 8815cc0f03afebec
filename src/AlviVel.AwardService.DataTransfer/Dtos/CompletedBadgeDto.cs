/*
 * Adds the date the badge was completed to the shared badge fields.
 */
using AlviVel.Common.Time;

namespace AlviVel.AwardService.DataTransfer.Dtos
{
    public class CompletedBadgeDto : BadgeDto
    {
        public Date DateCompleted { get; set; }
    }
}
