using System;
using AlviVel.Mobile.UI.Services.Haptic;
using Xamarin.Essentials;

namespace AlviVel.Mobile.Droid.Services
{
    /// <summary>
    /// Success is a short click and a warning a long press vibration. A device without a vibrator
    /// gives no feedback.
    /// </summary>
    public class AndroidHapticFeedback : IHapticFeedback
    {
        public void NotifySuccess() => Perform(HapticFeedbackType.Click);

        public void NotifyWarning() => Perform(HapticFeedbackType.LongPress);

        private static void Perform(HapticFeedbackType type)
        {
            try
            {
                HapticFeedback.Perform(type);
            }
            catch (FeatureNotSupportedException)
            {
            }
        }
    }
}
