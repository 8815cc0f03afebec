/*
 * Works out how far to rotate the dog-finder arrow image. It takes the azimuth from phone to dog,
 * converts it to degrees, subtracts the device's magnetic heading, and wraps the result into one
 * turn.
 */
using AlviVel.Common.Location;
using Xamarin.Essentials;

namespace AlviVel.Mobile.UI.Services.Location.DogFinder
{
    public class RotationFromAzimuthService : IRotationFromAzimuthService
    {
        private readonly IAzimuthCalculator _azimuthCalculator;

        public RotationFromAzimuthService(IAzimuthCalculator azimuthCalculator)
        {
            _azimuthCalculator = azimuthCalculator;
        }

        public double GetImageRotationInDegrees(
            GeoPoint dogLocation,
            Xamarin.Essentials.Location deviceLocation,
            double headingMagneticNorthInDegrees)
        {
            var bearingOfDogFromPhone = _azimuthCalculator.GetAzimuthInRadians(deviceLocation, dogLocation)
                .ConvertToDegrees();

            // will be constrained to 360 range
            var bearingRelativeToDogArrowIndication = bearingOfDogFromPhone - headingMagneticNorthInDegrees;
            // For example, a bearing of 30 with a heading of 350 gives -320, which the wrap turns
            // into 40. A bearing of -90 with a heading of 0 gives 270.
            var singlyConstrainedHeading = ConstrainHeadingToSingleRotation(bearingRelativeToDogArrowIndication);

            return singlyConstrainedHeading;
        }

        private double ConstrainHeadingToSingleRotation(double bearingOfDogFromPhone)
        {
            // Repeated subtraction and addition are used instead of %, so results lie between 0
            // and 360 inclusive. An input of exactly 360 is left as is.
            while (bearingOfDogFromPhone > 360)
            {
                bearingOfDogFromPhone -= 360;
            }

            while (bearingOfDogFromPhone < 0)
            {
                bearingOfDogFromPhone += 360;
            }

            return bearingOfDogFromPhone;
        }
    }
}
