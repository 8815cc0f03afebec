// Stand-in for Xamarin.Forms.Maps (package Xamarin.Forms.Maps): the region a map shows.
using System;

namespace Xamarin.Forms.Maps
{
    public sealed class MapSpan
    {
        // Mean length of one degree of latitude on the Earth's surface.
        private const double MetresPerDegreeOfLatitude = 111_320;
        private const double MaxLatitudeDegrees = 180;
        private const double MaxLongitudeDegrees = 360;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = Math.Min(Math.Abs(latitudeDegrees), MaxLatitudeDegrees);
            LongitudeDegrees = Math.Min(Math.Abs(longitudeDegrees), MaxLongitudeDegrees);
        }

        public Position Center { get; }

        public double LatitudeDegrees { get; }

        public double LongitudeDegrees { get; }

        /// <summary>
        /// A span reaching the radius from the centre in every direction: the degrees cover twice
        /// the radius, and a degree of longitude shrinks with the cosine of the latitude.
        /// </summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            double latitudeDegrees = 2 * radius.Meters / MetresPerDegreeOfLatitude;
            double cosLatitude = Math.Cos(center.Latitude * Math.PI / 180);
            double longitudeDegrees = cosLatitude > 0 ? latitudeDegrees / cosLatitude : MaxLongitudeDegrees;
            return new MapSpan(center, latitudeDegrees, longitudeDegrees);
        }

        /// <summary>
        /// Zooms about the same centre: a factor above 1 narrows the span, below 1 widens it.
        /// </summary>
        public MapSpan WithZoom(double zoomFactor) =>
            new MapSpan(Center, LatitudeDegrees / zoomFactor, LongitudeDegrees / zoomFactor);
    }
}
