/*
 * Shows a dog's location on a Xamarin.Forms map as pins, a walk route polyline and a precision
 * boundary. Pins and map elements are handled separately: pin calls replace every pin, while
 * DrawRoute adds to the existing elements and DrawPrecisionBoundary wipes them. So drawing a
 * boundary after a route removes the route, but drawing a route after a boundary keeps both.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

using AlviVel.Common.Location;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Theme;

using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace AlviVel.Mobile.UI.Views.Location.Maps
{
    public class DogLocationMap : Map
    {
        /// <summary>
        /// StrokeWidth starts at 1.0 and is read only when a route is drawn.
        /// </summary>
        public static BindableProperty StrokeWidthProperty = BindablePropertyCreator.Create<DogLocationMap, double>(self => self.StrokeWidth, defaultValue: 1.0, BindingMode.OneWay);

        /// <summary>
        /// Wrapping the pin in a one-item sequence means this also removes every other pin.
        /// </summary>
        public void DrawPin(MapPin mapPin) => this.DrawPins(mapPin.ToSingleItemEnumerable());

        public void DrawPins(IEnumerable<MapPin> walkPin)
        {
            // Clearing first makes this a full replacement, so an empty sequence leaves the map
            // with no pins.
            this.Pins.Clear();
            foreach (MapPin pin in walkPin)
            {
                this.Pins.Add(pin);
            }
        }

        public void DrawRoute(IEnumerable<GeoPoint> points)
        {
            var polyline = new Polyline
            {
                StrokeColor = Colours.PPOrange,
                StrokeWidth = (float)StrokeWidth
            };

            foreach (GeoPoint point in points)
            {
                polyline.Geopath.Add(new Position(point.Latitude, point.Longitude));
            }

            // Nothing is cleared here, so repeated calls stack routes on the map.
            this.MapElements.Add(polyline);
        }

        public void DrawPrecisionBoundary(MapElement boundary)
        {
            // This also removes any route drawn earlier.
            this.MapElements.Clear();
            this.MapElements.Add(boundary);
        }

        public void Clear()
        {
            this.MapElements.Clear();
            this.Pins.Clear();
        }

        public double StrokeWidth
        {
            get => (double)this.GetValue(StrokeWidthProperty);
            set => this.SetValue(StrokeWidthProperty, value);
        }
    }
}
