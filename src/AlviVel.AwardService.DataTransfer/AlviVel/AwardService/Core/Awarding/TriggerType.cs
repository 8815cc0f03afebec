/*
 * Lists award trigger kinds as bit flags so they can be combined; ActivityChange joins
 * LocationMonitorActivity and MonitorFetch, giving 8193.
 */
using System;

namespace AlviVel.AwardService.Core.Awarding
{
    /// <summary>
    /// Each member is a distinct power of two, so bitwise tests can pick single kinds out of a
    /// combined value.
    /// </summary>
    [Flags]
    public enum TriggerType
    {
        MonitorFetch = 1,
        WeightMeasurement = 4,
        IdealWeightSet = 8,
        AddProfilePhoto = 16,
        RefurFriend = 256,
        LocationMonitorActive = 1024,
        DogBirthday = 2048,
        MembershipAnniversary = 4096,
        LocationMonitorActivity = 8192,
        LocationMonitorWasActive = 16384,
        
        // combinations
        ActivityChange = LocationMonitorActivity | MonitorFetch,
    }
}
