/*
 * Life stages for exercise guidelines; Obese sits alongside the age-based stages as a stage of its
 * own.
 */
namespace AlviVel.Common.Enums
{
    public enum LifeStage
    {
        Puppy,
        Adult,
        Senior,
        Obese
    }
}
