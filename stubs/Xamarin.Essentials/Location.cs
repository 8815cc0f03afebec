// Stands in for Xamarin.Essentials Location.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Holds only latitude and longitude; the library's Location also carries altitude, accuracy,
    /// timestamp and more.
    /// </summary>
    public class Location
    {
        private const double EarthRadiusInKilometres = 6371.0;

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        /// <summary>Great-circle (haversine) distance between two coordinates given in degrees.</summary>
        public static double CalculateDistance(
            double latitudeStart, double longitudeStart,
            double latitudeEnd, double longitudeEnd,
            DistanceUnits units)
        {
            var latitudeDelta = ToRadians(latitudeEnd - latitudeStart);
            var longitudeDelta = ToRadians(longitudeEnd - longitudeStart);
            var a = Math.Sin(latitudeDelta / 2) * Math.Sin(latitudeDelta / 2)
                    + Math.Cos(ToRadians(latitudeStart)) * Math.Cos(ToRadians(latitudeEnd))
                    * Math.Sin(longitudeDelta / 2) * Math.Sin(longitudeDelta / 2);
            var kilometres = EarthRadiusInKilometres * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));

            switch (units)
            {
                case DistanceUnits.Kilometers:
                    return kilometres;
                default:
                    throw new ArgumentOutOfRangeException(nameof(units), units, null);
            }
        }

        public override string ToString() => $"Latitude: {Latitude}, Longitude: {Longitude}";

        private static double ToRadians(double degrees) => degrees * Math.PI / 180.0;
    }

    /// <summary>
    /// Only kilometres exist here; Xamarin.Essentials also has Miles.
    /// </summary>
    public enum DistanceUnits
    {
        Kilometers
    }
}
