/*
 * Holds the badge fields shared by completed and in-progress badges: id, title, description and
 * animation.
 */
using System;

namespace AlviVel.AwardService.DataTransfer.Dtos
{
    public class BadgeDto
    {
        public Guid BadgeId { get; set; }
        public string Description { get; set; }
        public string Title { get; set; }
        public BadgeAnimationDto Animation { get; set; }
    }
}
