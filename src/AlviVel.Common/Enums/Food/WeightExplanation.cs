/*
 * Explains a weight against the ideal: not set, under, ideal, or over by degree.
 */
namespace AlviVel.Common.Enums.Food
{
    public enum WeightExplanation
    {
        IdealWeightNotSet,
        UnderIdeal,
        Ideal,
        OverIdealButClose,
        OverIdealButFar
    }
}
