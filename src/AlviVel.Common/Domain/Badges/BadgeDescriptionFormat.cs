/*
 * Two badge description formats: activity goal streak and distance.
 */
namespace AlviVel.Common.Domain.Badges
{
    public enum BadgeDescriptionFormat
    {
        ActivityGoalStreak,
        Distance
    }
}
