/*
 * Converts angles between radians and degrees; for example, π radians becomes 180 degrees and 90
 * degrees becomes π/2 radians.
 */
using AlviVel.Common.Location;
using Xamarin.Essentials;

namespace AlviVel.Mobile.UI.Services.Location.DogFinder
{
    public static class DoubleExtensions
    {
        public static double ConvertToDegrees(this double radians)
        {
            return radians * (180 / System.Math.PI);
        }

        public static double ConvertToRadians(this double degrees)
        {
            return (System.Math.PI / 180) * degrees;
        }
    }
}
