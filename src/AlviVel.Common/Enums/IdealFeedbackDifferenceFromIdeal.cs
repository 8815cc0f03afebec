/*
 * Underweight is -1, so WithinOneWeekOfChange is 0 and Overweight is 1, which signs the
 * difference.
 */
namespace AlviVel.Common.Enums
{
    public enum IdealFeedbackDifferenceFromIdeal
    {
        Underweight = -1,
        WithinOneWeekOfChange,
        Overweight
    }
}
