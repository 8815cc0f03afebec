/*
 * Direction of change relative to the ideal: none, towards it, or away from it.
 */
namespace AlviVel.Common.Enums
{
    public enum IdealFeedbackDirection
    {
        NoChange,
        Towards,
        AwayFrom,
    }
}
