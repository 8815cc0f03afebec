/*
 * Declares precise text for recent contact and approximate text for lost contact, each given the
 * contact time and the current time.
 */
using AlviVel.Common.Time;

namespace AlviVel.Mobile.UI.Services.Location.TimeLanguage
{
    public interface ILocationTabTimeLanguage
    {
        string GetPreciseTimeForRecentContact(UtcTime lastContacted, UtcTime utcNow);
        string GetApproximateTimeForLostContact(UtcTime lastContact, UtcTime utcNow);
    }
}
