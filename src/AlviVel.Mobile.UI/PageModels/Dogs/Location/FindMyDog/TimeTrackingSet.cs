/*
 * Immutable bundle of an optional tracking start time, the monitor's ContactTimings and a flag for
 * whether this set is more recent than the last tracked fix. It only stores what its constructor
 * receives.
 */
using AlviVel.Common.Time;
using AlviVel.Common.Location;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog
{
    public class TimeTrackingSet
    {
        public TimeTrackingSet(Maybe<UtcTime> startTime, ContactTimings monitorContactTimings, bool isMoreRecentThanLastTrackedFix)
        {
            StartTime = startTime;
            MonitorContactTimings = monitorContactTimings;
            IsMoreRecentThanLastTrackedFix = isMoreRecentThanLastTrackedFix;
        }

        public Maybe<UtcTime> StartTime { get; }

        public ContactTimings MonitorContactTimings { get; }

        public bool IsMoreRecentThanLastTrackedFix { get; }
    }
}
