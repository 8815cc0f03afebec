/*
 * Weight status against breed norms, ordered from obese to underweight, plus a too-young case.
 */
namespace AlviVel.Common.Enums.Physiological
{
    public enum WeightStatusForBreed
    {
        TooYoung,
        NominallyObese,
        NominallyOverweight,
        Nominal,
        NominalUnderweight,
    }
}
