/*
 * Keeps the time of the last GPS fix seen and, on each call, tells whether the incoming fix is
 * newer than it. Track compares the new fix against the stored one, then stores the new fix.
 * Because of this shared state, the result of each call depends on the fix passed in the call
 * before it. When a fix is newer and the caller asks for it, the current clock time is reported in
 * place of the fix's own timestamp.
 */
using AlviVel.Common.Location;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog
{
    public class FindMyDogFixTrackingService : IFindMyDogFixTrackingService
    {
        private readonly ITimeNow _timeNow;
        private           Maybe<UtcTime> _lastKnownGpsFixMaybe = Maybe<UtcTime>.Nothing;

        public FindMyDogFixTrackingService(ITimeNow timeNow) => _timeNow = timeNow;

        public TimeTrackingSet Track(Maybe<UtcTime> lastKnownGpsFixMaybe,
                                     ContactTimings contactTimings,
                                     bool            useTimeSinceUpdateReceived)
        {
            // If no fix is passed in, the result is false. If a fix is passed in but none is
            // stored yet, the result is true. Otherwise the new fix must be strictly later: with
            // 10:00 stored, a fix at 10:05 is newer but a second fix at 10:00 is not.
            var isMoreRecentGpsFix = lastKnownGpsFixMaybe.SelectOrElse(
                                                              dataTime => IsMoreRecentThanLastKnownFix(_lastKnownGpsFixMaybe,
                                                                                                       dataTime),
                                                              () => false);
            // The stored fix is replaced even when the input is Nothing, so a fix arriving after a
            // Nothing always counts as newer.
            _lastKnownGpsFixMaybe = lastKnownGpsFixMaybe;

            // A newer fix is stamped with the current time only when both conditions hold. In
            // every other case the fix time passes through unchanged, including Nothing.
            var timeOfGpsFix = isMoreRecentGpsFix && useTimeSinceUpdateReceived
                ? _timeNow.UtcNow.ToMaybe()
                : lastKnownGpsFixMaybe;

            return new TimeTrackingSet(timeOfGpsFix, contactTimings, isMoreRecentGpsFix);
        }

        private bool IsMoreRecentThanLastKnownFix(Maybe<UtcTime> lastTrackedGpsFixMaybe,
                                                  UtcTime       newTimeOfGpsFix)
        {
            return lastTrackedGpsFixMaybe.SelectOrElse(
                lastTrackedGpsFix => newTimeOfGpsFix > lastTrackedGpsFix,
                () => true);
        }
    }
}
