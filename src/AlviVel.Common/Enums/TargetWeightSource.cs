/*
 * Whether a target weight comes from the current weight or the ideal weight.
 */
namespace AlviVel.Common.Enums
{
    public enum TargetWeightSource
    {
        CurrentWeight,
        IdealWeight
    }
}
