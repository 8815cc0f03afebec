/*
 * Two badge title formats: a day count or a named title.
 */
namespace AlviVel.Common.Domain.Badges
{
    public enum BadgeTitleFormat
    {
        DayCount,
        Named
    }
}
