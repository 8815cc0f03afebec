/*
 * Reason for live tracking: none, finding the dog, or on a walk.
 */
namespace AlviVel.Common.Location
{
    public enum LiveTrackingReason
    {
        None,
        FindMyDog,
        OnWalk
    }
}
