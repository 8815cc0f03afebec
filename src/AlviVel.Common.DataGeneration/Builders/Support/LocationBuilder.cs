using AlviVel.Common.Evolution;
using AlviVel.Common.Support;

namespace AlviVel.Common.DataGeneration.Builders.Support
{
    /// <summary>
    /// Uses the fully qualified type name because AlviVel.Common.Location is also a namespace, so
    /// plain Location would be ambiguous.
    /// </summary>
    public class LocationBuilder : IBuilder<AlviVel.Common.Support.Location>
    {
        private double _longitudeInDegrees;
        private double _latitudeInDegrees;
        public LocationBuilder WithLongitudeInDegrees(double longitudeInDegrees)
        {
            _longitudeInDegrees = longitudeInDegrees;
            return this;
        }

        public LocationBuilder WithLatitudeInDegrees(double latitudeInDegrees)
        {
            _latitudeInDegrees = latitudeInDegrees;
            return this;
        }

        /// <summary>
        /// The constructor takes longitude first, then latitude, while GeoPointBuilder passes
        /// latitude first; keep this order when editing either builder.
        /// </summary>
        public AlviVel.Common.Support.Location Build()
        {
            return new AlviVel.Common.Support.Location(_longitudeInDegrees, _latitudeInDegrees);
        }
    }
}
