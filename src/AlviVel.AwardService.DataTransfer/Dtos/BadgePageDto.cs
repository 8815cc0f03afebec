/*
 * Groups the badges shown on a page into a completed list and an in-progress list.
 */
using System.Collections.Generic;

namespace AlviVel.AwardService.DataTransfer.Dtos
{
    public class BadgePageDto
    {
        public List<CompletedBadgeDto> CompletedBadges { get; set; }
        public List<InProgressBadgeDto> InProgressBadges { get; set; }
    }
}
