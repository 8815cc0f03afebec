/*
 * Displays a walk on a map control named WalkMap, driven by bindable properties. Assigning
 * Waypoints draws the route with start and end pins, or clears the map when the list is null or
 * empty. Assigning MapSpan moves the map to that region. The two reactions are independent, so
 * setting waypoints does not reposition the map.
 */
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Location;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Views.Location.Maps;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Location.Tab.Walks.Map
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapOfWalkView : ContentView
    {
        #region Bindable Properties

        /// <summary>
        /// MapType, StrokeWidth and MapInteractive have no change callback, so setting them runs no
        /// code in this class.
        /// </summary>
        public static BindableProperty MapTypeProperty = BindablePropertyCreator.Create<MapOfWalkView, MapType>(self => self.MapType);

        public MapType MapType
        {
            get => (MapType) GetValue(MapTypeProperty);
            set => SetValue(MapTypeProperty, value);
        }

        public static BindableProperty StrokeWidthProperty = BindablePropertyCreator.Create<MapOfWalkView, double>(self => self.StrokeWidth);

        public double StrokeWidth
        {
            get => (double) GetValue(StrokeWidthProperty);
            set => SetValue(StrokeWidthProperty, value);
        }

        /// <summary>
        /// The callback runs only when a different value is assigned, so adding points to the same
        /// list instance does not trigger a redraw.
        /// </summary>
        public static BindableProperty WaypointsProperty = BindablePropertyCreator.Create<MapOfWalkView, List<GeoPoint>>(
            self => self.Waypoints,
            propertyChanged: (bindable, value, newValue) => ((MapOfWalkView) bindable).DrawWalkOnMap());

        public List<GeoPoint> Waypoints
        {
            get => (List<GeoPoint>) GetValue(WaypointsProperty);
            set => SetValue(WaypointsProperty, value);
        }

        public static BindableProperty MapSpanProperty = BindablePropertyCreator.Create<MapOfWalkView, MapSpan>(
            self => self.MapSpan,
            propertyChanged: (bindable, value, newValue) => ((MapOfWalkView) bindable).PositionMap());

        public MapSpan MapSpan
        {
            get => (MapSpan) GetValue(MapSpanProperty);
            set => SetValue(MapSpanProperty, value);
        }

        public static BindableProperty MapInteractiveProperty = BindablePropertyCreator.Create<MapOfWalkView, bool>(self => self.MapInteractive);

        public bool MapInteractive
        {
            get => (bool) GetValue(MapInteractiveProperty);
            set => SetValue(MapInteractiveProperty, value);
        }

        #endregion

        public MapOfWalkView()
        {
            InitializeComponent();
        }

        private void DrawWalkOnMap()
        {
            // the walk may not have loaded yet, if it is a walk which has yet to be reindexed
            if (Waypoints == null || !Waypoints.Any())
            {
                WalkMap.Clear();
                return;
            }

            WalkMap.DrawRoute(Waypoints);
            // Pins come from the first and last waypoints, so with a single waypoint the start and
            // end pins sit on the same point.
            WalkMap.DrawPins(new List<MapPin>()
            {
                new MapPin.WalkStart(Waypoints.First()),
                new MapPin.WalkEnd(Waypoints.Last())
            });
        }
        
        private void PositionMap()
        {
            // A null span is ignored rather than passed on, so clearing the binding leaves the map
            // where it is.
            if (MapSpan != null)
            {
                WalkMap.MoveToRegion(MapSpan);
            }
        }
    }
}
