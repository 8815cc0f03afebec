/*
 * Maps a value linearly from one range onto another. Example: 5 in 0..10 onto 100..200 gives a
 * ratio of 100/10 = 10 and a result of 150.
 */
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.Helpers
{
    public static class ScaleDataHelper
    {
        public static double ScaleDataRange(double originalRangeStart, double originalRangeEnd,
            double scaledRangeStart, double scaledRangeEnd, double originalValue)
        {
            var originalRangeDifference = scaledRangeEnd - scaledRangeStart;

            // Equal original bounds divide by zero, which gives infinity or NaN.
            var originalToScaledRatio = originalRangeDifference / (originalRangeEnd - originalRangeStart);

            return scaledRangeStart + ((originalValue - originalRangeStart) * originalToScaledRatio);
        }
    }
}
