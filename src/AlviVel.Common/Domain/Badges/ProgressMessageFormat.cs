/*
 * Two progress message formats: days to go, or none at all.
 */
namespace AlviVel.Common.Domain.Badges
{
    public enum ProgressMessageFormat
    {
        DaysToGo,
        None
    }
}
