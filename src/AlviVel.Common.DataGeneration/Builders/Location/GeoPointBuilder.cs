/*
 * Builds a GeoPoint from latitude, longitude, an accuracy Distance and a data timestamp, all held
 * in fields until Build passes them to the constructor. Unset coordinates stay 0.0, and the other
 * two values keep their types' defaults.
 */
using AlviVel.Common.Evolution;
using AlviVel.Common.Location;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.DataGeneration.Builders.Location
{
    public class GeoPointBuilder : IBuilder<GeoPoint>
    {
        private double _latitude;
        private double _longitude;
        private Distance _accuracy;
        private UtcTime _dataTime;

        public GeoPointBuilder WithLatitude(double latitude)
        {
            _latitude = latitude;
            return this;
        }

        public GeoPointBuilder WithLongitude(double longitude)
        {
            _longitude = longitude;
            return this;
        }

        public GeoPointBuilder WithAccuracy(Distance accuracy)
        {
            _accuracy = accuracy;
            return this;
        }

        public GeoPointBuilder WithDataTime(UtcTime dataTime)
        {
            _dataTime = dataTime;
            return this;
        }

        public GeoPoint Build()
        {
            // Latitude comes before longitude here, the reverse of the order LocationBuilder uses
            // for its constructor.
            return new GeoPoint(_latitude, _longitude, _accuracy, _dataTime);
        }
    }
}
