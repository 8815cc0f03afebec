// Stands in for the Android head's AndroidHapticFeedback (AlviVel.Mobile.Droid): a device without a vibrator, so no feedback.
using AlviVel.Mobile.UI.Services.Haptic;

namespace AlviVel.Mobile.Headless.Services
{
    public class HeadlessHapticFeedback : IHapticFeedback
    {
        public void NotifySuccess()
        {
        }

        public void NotifyWarning()
        {
        }
    }
}
