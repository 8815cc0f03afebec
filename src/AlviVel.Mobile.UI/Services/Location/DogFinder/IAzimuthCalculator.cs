/*
 * Declares the azimuth in radians from a Xamarin.Essentials phone location to a dog GeoPoint.
 */
using AlviVel.Common.Location;
using Xamarin.Essentials;

namespace AlviVel.Mobile.UI.Services.Location.DogFinder
{
    public interface IAzimuthCalculator
    {
        double GetAzimuthInRadians(Xamarin.Essentials.Location phoneOrigin, GeoPoint dogDestination);
    }
}
