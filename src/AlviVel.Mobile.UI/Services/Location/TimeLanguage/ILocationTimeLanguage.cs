/*
 * Declares time text for GPS fixes and a GpsTransitionIndicatorHeadingSection built from the
 * current time and the next expected message time, the same type that
 * IGpsTransitionIndicatorViewModel.HeadingSection exposes.
 */
using AlviVel.Common.Time;
using AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog;

namespace AlviVel.Mobile.UI.Services.Location.TimeLanguage
{
    public interface ILocationTimeLanguage
    {
        string GetTimeForLocatedMonitor(UtcTime lastGpsFix, UtcTime timeNow);
        string GetApproximateTimeSinceGpsFix(UtcTime lastGpsFix, UtcTime timeNow);
        GpsTransitionIndicatorHeadingSection GetTurningOnHeadingSection(UtcTime timeNow, UtcTime nextMessageExpectedAt);
    }
}
