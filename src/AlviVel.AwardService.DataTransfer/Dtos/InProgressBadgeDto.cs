/*
 * Adds a progress proportion and text on progress remaining to the badge fields.
 */
namespace AlviVel.AwardService.DataTransfer.Dtos
{
    public class InProgressBadgeDto : BadgeDto
    {
        public double ProportionalProgress { get; set; }
        public string ProgressRemainingText { get; set; }
    }
}
