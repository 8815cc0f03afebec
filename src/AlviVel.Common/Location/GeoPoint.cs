/*
 * Immutable geographic fix made of latitude and longitude as doubles, an accuracy distance and the
 * UTC time of the reading; accuracy and time must be non-null.
 */
using System;
using Newtonsoft.Json;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.Location
{
    public class GeoPoint
    {
        private readonly Distance _accuracy;
        private readonly UtcTime _dataTime;
        public Distance Accuracy => _accuracy ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.UnitOfMeasure.Distance AlviVel.Common.Location.GeoPoint::Accuracy()' is null.");
        public UtcTime DataTime => _dataTime ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Time.UtcTime AlviVel.Common.Location.GeoPoint::DataTime()' is null.");

        /// <summary>
        /// All properties are get-only, so Newtonsoft.Json must build instances here by matching
        /// parameter names to JSON properties. Latitude and longitude are stored without range
        /// checks.
        /// </summary>
        [JsonConstructor]
        public GeoPoint(double latitude, double longitude, Distance accuracy, UtcTime dataTime)
        {
            if (accuracy == null) throw new ArgumentNullException(nameof(accuracy), $"[NullGuard] {nameof(accuracy)} is null.");
            if (dataTime == null) throw new ArgumentNullException(nameof(dataTime), $"[NullGuard] {nameof(dataTime)} is null.");

            Latitude = latitude;
            Longitude = longitude;
            _accuracy = accuracy;
            _dataTime = dataTime;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }
}
