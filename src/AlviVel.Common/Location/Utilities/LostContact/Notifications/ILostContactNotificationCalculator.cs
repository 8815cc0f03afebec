/*
 * Decides from contact timings whether a lost-contact notification should go out.
 */
namespace AlviVel.Common.Location.Utilities.LostContact.Notifications
{
    public interface ILostContactNotificationCalculator
    {
        bool ShouldNotify(ContactTimings contactTimings);
    }
}
