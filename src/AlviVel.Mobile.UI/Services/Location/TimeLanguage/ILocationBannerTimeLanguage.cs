/*
 * Both methods take the earlier time and the current time as parameters and return approximate
 * time text.
 */
using AlviVel.Common.Time;

namespace AlviVel.Mobile.UI.Services.Location.TimeLanguage
{
    public interface ILocationBannerTimeLanguage
    {
        string GetApproximateTimeSinceLastActivityMessage(UtcTime timeOfLastActivityMessage, UtcTime timeNow);
        string GetApproximateTimeSinceDeviceLostContact(UtcTime lastPhoneHome, UtcTime timeNow);
    }
}
