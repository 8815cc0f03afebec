/*
 * Immutable geographic point in degrees. Json.NET builds it through the constructor, whose first
 * argument is longitude, not latitude.
 */
using Newtonsoft.Json;

namespace AlviVel.Common.Support
{
    public class Location
    {
        [JsonConstructor]
        public Location(double longitudeInDegrees, double latitudeInDegrees)
        {
            LongitudeInDegrees = longitudeInDegrees;
            LatitudeInDegrees = latitudeInDegrees;
        }

        public double LongitudeInDegrees { get; }
        public double LatitudeInDegrees { get; }
    }
}
