// Stands in for the Android head's DroidAppIconBadgeManager (AlviVel.Mobile.Droid): there are no posted notifications to cancel.
using AlviVel.Mobile.UI.Services.Notification.AppIconBadge;

namespace AlviVel.Mobile.Headless.Services
{
    public class HeadlessAppIconBadgeManager : IAppIconBadgeManager
    {
        public void ResetToZero()
        {
        }
    }
}
