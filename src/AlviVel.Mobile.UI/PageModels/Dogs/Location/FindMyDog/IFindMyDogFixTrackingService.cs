/*
 * Declares Track, which builds a TimeTrackingSet from a Maybe of the last GPS fix time, contact
 * timings and a useTimeSinceUpdateReceived flag.
 */
using AlviVel.Common.Location;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog
{
    public interface IFindMyDogFixTrackingService
    {
        TimeTrackingSet Track(
            Maybe<UtcTime> lastKnownGpsFixMaybe, 
            ContactTimings contactTimings,
            bool useTimeSinceUpdateReceived);
    }
}
