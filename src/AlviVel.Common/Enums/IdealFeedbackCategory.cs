/*
 * Categories of feedback on progress toward an ideal, from perfect to no progress.
 */
namespace AlviVel.Common.Enums
{
    public enum IdealFeedbackCategory
    {
        Perfect,
        GoodProgress,
        SlowProgress,
        Careful,
        Oops,
        Warning,
        NoProgress,
    }
}
