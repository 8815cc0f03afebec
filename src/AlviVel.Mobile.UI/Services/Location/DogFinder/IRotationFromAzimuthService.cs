/*
 * Turns a dog GeoPoint, a device location and a magnetic-north heading in degrees into an image
 * rotation in degrees; the dog comes first here but the phone first in IAzimuthCalculator.
 */
using AlviVel.Common.Location;
using Xamarin.Essentials;

namespace AlviVel.Mobile.UI.Services.Location.DogFinder
{
    public interface IRotationFromAzimuthService
    {
        double GetImageRotationInDegrees(GeoPoint dogLocation, Xamarin.Essentials.Location deviceLocation, double headingMagneticNorthInDegrees);
    }
}
