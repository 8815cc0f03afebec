/*
 * Age-based life stages only; unlike the LifeStage enum in Enums, it has no Obese value.
 */
namespace AlviVel.Common.Enums.Physiological
{
    public enum LifeStage
    {
        Puppy,
        Adult,
        Senior
    }
}
