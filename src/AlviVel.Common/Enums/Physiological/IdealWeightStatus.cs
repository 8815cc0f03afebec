/*
 * Weight status against an ideal, ordered from obese down to underweight, plus too-young and
 * ideal-not-set cases.
 */
namespace AlviVel.Common.Enums.Physiological
{
    public enum IdealWeightStatus
    {
        TooYoung,
        IdealWeightNotSet,
        Obese,
        Overweight,
        OverIdeal,
        Ideal,
        UnderIdeal,
        Underweight
    }
}
