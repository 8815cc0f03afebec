/*
 * Draws a map circle for how far a dog's reported position may be off, centred on the reported
 * point with a radius equal to the fix accuracy in metres. The private constructor sets the
 * geometry, and the nested Current and Stale subclasses add orange or grey styling. Equality
 * compares geometry and styling together.
 */
using AlviVel.Common;
using AlviVel.Common.Location;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Distance = Xamarin.Forms.Maps.Distance;

namespace AlviVel.Mobile.UI.Views.Location.FindMyDog
{
    internal class DogPrecisionBoundary : Circle
    {
        /// <summary>
        /// Private, so only the nested subclasses can create instances.
        /// </summary>
        private DogPrecisionBoundary(GeoPoint dogGeoPoint)
        {
            Center = new Position(dogGeoPoint.Latitude, dogGeoPoint.Longitude);
            // Accuracy is converted to metres first, so an accuracy of 30 m gives a 30 m radius.
            Radius = Distance.FromMeters(dogGeoPoint.Accuracy.In(DistanceUnit.Metre));
        }

        public override bool Equals(object obj)
        {
            var boundaryCircle = obj as DogPrecisionBoundary;
            // A Current and a Stale at the same point are unequal because their colours and widths
            // differ.
            return boundaryCircle != null &&
                   Center.Equals(boundaryCircle.Center) &&
                   Radius.Equals(boundaryCircle.Radius) &&
                   StrokeWidth.Equals(boundaryCircle.StrokeWidth) &&
                   StrokeColor.Equals(boundaryCircle.StrokeColor) &&
                   FillColor.Equals(boundaryCircle.FillColor);
        }
        
        public class Current : DogPrecisionBoundary
        {
            public Current(GeoPoint dogGeoPoint) : base(dogGeoPoint)
            {
                StrokeWidth = Device.RuntimePlatform == Device.iOS ? 2 : 6;
                StrokeColor = Colours.PPOrange;
                // The fill uses the stroke colour at a quarter of its alpha, so the map stays
                // visible underneath.
                FillColor = Colours.PPOrange.MultiplyAlpha(0.25);
            }
        }

        public class Stale : DogPrecisionBoundary
        {
            public Stale(GeoPoint dogGeoPoint) : base(dogGeoPoint)
            {
                StrokeWidth = Device.RuntimePlatform == Device.iOS ? 1 : 4;
                StrokeColor = Colours.MidGrey;
                FillColor = Colours.MidGrey.MultiplyAlpha(0.25);
            }
        }
    }
}
