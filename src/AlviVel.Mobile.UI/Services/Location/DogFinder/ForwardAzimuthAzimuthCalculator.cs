/*
 * Computes the initial great-circle bearing from the phone's location to the dog's location. It
 * uses the spherical forward azimuth formula on latitudes and longitudes converted to radians.
 */
using AlviVel.Common.Location;
using Xamarin.Essentials;

namespace AlviVel.Mobile.UI.Services.Location.DogFinder
{
    public class ForwardAzimuthAzimuthCalculator : IAzimuthCalculator
    {
        public double GetAzimuthInRadians(Xamarin.Essentials.Location phoneOrigin, GeoPoint dogDestination)
        {
            var origin_longitude_in_radians = phoneOrigin.Longitude.ConvertToRadians();
            var origin_latitude_in_radians = phoneOrigin.Latitude.ConvertToRadians();
            var destination_longitude_in_radians = dogDestination.Longitude.ConvertToRadians();
            var destination_latitude_in_radians = dogDestination.Latitude.ConvertToRadians();
            var longitudinal_difference_in_radians = destination_longitude_in_radians - origin_longitude_in_radians;

            // x is the east component and y the north component of the direction towards the
            // destination, both seen from the origin.
            var x = System.Math.Sin(longitudinal_difference_in_radians) * System.Math.Cos(destination_latitude_in_radians);
            var y = (System.Math.Cos(origin_latitude_in_radians) * System.Math.Sin(destination_latitude_in_radians)) - (System.Math.Sin(origin_latitude_in_radians) * System.Math.Cos(destination_latitude_in_radians) * System.Math.Cos(longitudinal_difference_in_radians));
            // Atan2 with the east component first gives a bearing measured clockwise from north,
            // in the range -π to π. Westerly bearings come out negative; for example, due west
            // along the equator gives -π/2.
            var arctangent = System.Math.Atan2(x, y);

            return arctangent;
        }
    }
}
