/*
 * Unit, profile and membership options; a member without a value is one more than the member
 * before it.
 */
namespace AlviVel.Common.Legacy.Enums
{
    public enum DistanceUnit
    {
        Kilometre = 0,
        Mile = 1
    }

    public enum ExerciseLevel
    {
        Low = 0,
        Medium,
        High
    }

    public enum Gender
    {
        Female = 0,
        Male = 1
    }

    /// <summary>
    /// Obese is 3 only by position, so inserting a stage before it changes its value.
    /// </summary>
    public enum LifeStage
    {
        Puppy = 0,
        Adult,
        Senior,
        Obese
    }

    public enum MembershipType
    {
        None = 0,
        WebMembership = 1,
        SubscriptionPlanMembership = 2
    }

    public enum WeightUnit
    {
        Kilogram = 0,
        Pound = 1
    }
}
