/*
 * Contract with a single call, ResetToZero, for the app icon badge.
 */
namespace AlviVel.Mobile.UI.Services.Notification.AppIconBadge
{
    public interface IAppIconBadgeManager
    {
        void ResetToZero();
    }
}
