/*
 * Shows a single dog's location on a map and keeps the view centred on it unless the user has
 * panned or zoomed. Changes to the bound location or to the live-tracking flag, and the
 * constructor itself, all run SetMapPosition. With no location it shows a default region;
 * otherwise it redraws the precision boundary and pin only when they differ from what is drawn,
 * then recentres. A gesture on a map that has a pin sets UserHasInteractedWithMap, which stops
 * automatic recentring. ShowMeAndMyDogCommand clears that flag and recentres again. Recentring
 * cancels any earlier position calculation through a shared CancellationTokenSource.
 */
namespace AlviVel.Mobile.UI.Views.Location.FindMyDog
{
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Mobile.DependencyInjection;
    using Services.DeviceLocator;
    using Xamarin.Forms;
    using Xamarin.Forms.Maps;
    using Xamarin.Forms.Xaml;
    using Maps;
    using Common.Async;
    using Common.Location;
    using Common.Logging;
    using Common.UnitOfMeasure;
    using MR.Gestures;
    using Xamvvm.Core;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FindMyDogMapView : Xamarin.Forms.ContentView
    {
        public static BindableProperty ShowActionControlsProperty =
            Services.Helpers.BindablePropertyCreator.Create<FindMyDogMapView, bool>(self =>
                self.ShowActionControls, false, BindingMode.OneWay);

        private static BindableProperty ShowMeAndMyDogCommandProperty =
            Services.Helpers.BindablePropertyCreator.Create<FindMyDogMapView, ICommand>(self =>
                self.ShowMeAndMyDogCommand, null, BindingMode.OneWay);

        private static BindableProperty PerformInteractCommandProperty =
            Services.Helpers.BindablePropertyCreator.Create<FindMyDogMapView, ICommand>(self =>
                self.PerformInteractCommand, null, BindingMode.OneWay);

        private static BindableProperty UserHasInteractedWithMapProperty =
            Services.Helpers.BindablePropertyCreator.Create<FindMyDogMapView, bool>(self =>
                self.UserHasInteractedWithMap, false, BindingMode.OneWay);

        public static BindableProperty MapTypeProperty =
            Services.Helpers.BindablePropertyCreator.Create<FindMyDogMapView, MapType>(self =>
                self.MapType, MapType.Street, BindingMode.OneWay);
        
        public static BindableProperty ToggleMapTypeCommandProperty =
            Services.Helpers.BindablePropertyCreator.Create<FindMyDogMapView, ICommand>(self =>
                self.ToggleMapTypeCommand, null, BindingMode.OneWay);
        
        public static BindableProperty TurnOnDogFinderCommandProperty =
            Services.Helpers.BindablePropertyCreator.Create<FindMyDogMapView, ICommand>(self =>
                self.TurnOnDogFinderCommand, null, BindingMode.OneWay);

        /// <summary>
        /// Each new location value re-runs the whole positioning flow, so redraw and recentre
        /// follow the bound data without any call from the owner.
        /// </summary>
        public static readonly BindableProperty DogsCurrentLocationProperty =
            Services.Helpers.BindablePropertyCreator.Create<FindMyDogMapView, GeoPoint>(self =>
                    self.DogsCurrentLocation,
                null,
                BindingMode.OneWay,
                propertyChanged: async (bindable, _, _) =>
                    await ((FindMyDogMapView)bindable).SetMapPosition());

        /// <summary>
        /// Switching live tracking re-runs positioning because the pin and boundary types (Current
        /// or Stale) depend on this flag even when the location is unchanged.
        /// </summary>
        public static readonly BindableProperty IsLiveTrackingProperty =
            Services.Helpers.BindablePropertyCreator.Create<FindMyDogMapView, bool>(self =>
                    self.IsLiveTracking,
                false,
                BindingMode.OneWay,
                propertyChanged: async (bindable, _, _) =>await ((FindMyDogMapView)bindable).SetMapPosition());
        
        private readonly ILocationPointCalculator _locationPointCalculator;
        /// <summary>
        /// Holds the token for the latest centring calculation, so a newer call can cancel the one
        /// before it.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        public FindMyDogMapView() : this(StaticServiceProvider.GetRequiredService<ILocationPointCalculator>(),
            StaticServiceProvider.GetRequiredService<ILogger>())
        {}
        
        public FindMyDogMapView(ILocationPointCalculator locationPointCalculator, ILogger logger)
        {
            InitializeComponent();
            
            _locationPointCalculator = locationPointCalculator;
            
            // Gestures only count once a pin is on the map, so touching the default region before
            // any location arrives leaves recentring switched on.
            PerformInteractCommand = new BaseCommand(obj =>
            {
                if (findMyDogMap.Pins.Any() && obj is BaseGestureEventArgs)
                {
                    UserHasInteractedWithMap = true;
                }
            });
            
            // CanExecute mirrors UserHasInteractedWithMap: the button is only enabled once the
            // user has moved the map. Clearing the flag before recentring re-enables later
            // automatic centring.
            ShowMeAndMyDogCommand = new BaseCommand(async obj =>
            {
                UserHasInteractedWithMap = false;
                await PositionDogInCentreOfMap();
            }, () => UserHasInteractedWithMap);

            // Positioning runs once at construction without waiting, so the map shows either the
            // default region or an already bound location even if neither bound property changes
            // afterwards.
            new BackgroundTasks(logger).StartInBackground(async () => { await SetMapPosition(); }, ".ctor");
        }

        public GeoPoint DogsCurrentLocation
        {
            get => (GeoPoint)(GetValue(DogsCurrentLocationProperty));
            set => SetValue(DogsCurrentLocationProperty, value);
        }
        
        public bool ShowActionControls
        {
            get => (bool)(GetValue(ShowActionControlsProperty));
            set => SetValue(ShowActionControlsProperty, value);
        }

        /// <summary>
        /// A null location takes the default-region path and leaves any drawn pin or boundary in
        /// place. Otherwise the boundary and pin are refreshed first, and centring follows only
        /// when the user hasn't taken over the map.
        /// </summary>
        private async Task SetMapPosition()
        {
            if (DogsCurrentLocation == null)
            {
                SetDefaultMapPosition();
                return;
            }
            
            ChangeBoundaryIfDifferent();
            ChangeDogPinIfDifferent();

            if (!UserHasInteractedWithMap)
            {
                await PositionDogInCentreOfMap();
            }
        }

        private void ChangeDogPinIfDifferent()
        {
            // A Current pin is used while live tracking, and a Stale one otherwise, both at the
            // same location.
            var mapPin = IsLiveTracking
                ? new MapPin.Current(DogsCurrentLocation)
                : (MapPin)new MapPin.Stale(DogsCurrentLocation);

            // SingleOrDefault assumes at most one pin on the map and returns null when there is
            // none, so the first location always counts as different and gets drawn.
            var existingPin = findMyDogMap.Pins.SingleOrDefault();

            // Redraws only when MapPin's Equals finds the new pin unlike the existing one.
            // Repeated updates with the same location and tracking state then leave the map
            // untouched.
            if (!mapPin.Equals(existingPin))
            {
                findMyDogMap.DrawPin(mapPin);
            }
        }

        private void ChangeBoundaryIfDifferent()
        {
            var mapPin = IsLiveTracking
                ? new DogPrecisionBoundary.Current(DogsCurrentLocation)
                : (DogPrecisionBoundary)new DogPrecisionBoundary.Stale(DogsCurrentLocation);

            // This takes the map's only element as the boundary, the same way as the pin check. A
            // map with more than one element would make SingleOrDefault throw.
            var existingBoundary = findMyDogMap.MapElements.SingleOrDefault();

            if (!mapPin.Equals(existingBoundary))
            {
                findMyDogMap.DrawPrecisionBoundary(mapPin);
            }
        }
        
        private async Task PositionDogInCentreOfMap()
        {
            // Cancelling an unfinished earlier calculation makes the newest request supersede it.
            // How the calculator responds to the cancelled token is up to the calculator.
            if (_cancellationTokenSource != null && !_cancellationTokenSource.IsCancellationRequested)
            {
                _cancellationTokenSource.Cancel();
            }

            _cancellationTokenSource = new CancellationTokenSource();
            
            // The calculator supplies both the centre and the span from the dog's location, or a
            // fallback span. This view only applies the result.
            MapSpan mapSpan = await _locationPointCalculator.GetPositionBetweenPointsOrFallback(DogsCurrentLocation, _cancellationTokenSource.Token);
            findMyDogMap.MoveToRegion(mapSpan);
        }

        private Xamarin.Forms.Maps.Distance GetZoomRadius(
            Common.UnitOfMeasure.Distance distanceRangeCovered, Common.UnitOfMeasure.Distance gpsPointAccuracy)
        {
            return IsLiveTracking
                ? Xamarin.Forms.Maps.Distance.FromMeters(distanceRangeCovered.In(DistanceUnit.Metre))
                : GetZoomLevelForStaleFix(distanceRangeCovered, gpsPointAccuracy);
        }

        /// <summary>
        /// This will get the a distance that should not show any metric other then the country.
        ///
        /// A value of 3 was chosen so it would never show any counties when being at their least accurate.
        /// </summary>
        private Xamarin.Forms.Maps.Distance GetZoomLevelForStaleFix(Common.UnitOfMeasure.Distance distanceRangeCovered, Common.UnitOfMeasure.Distance gpsPointAccuracy)
        {
            const double valueLimit = 3;
            var value = new[]
                {
                    distanceRangeCovered.In(DistanceUnit.Metre),
                    gpsPointAccuracy.In(DistanceUnit.Metre) * valueLimit,
                }
                .Max();
            
            return Xamarin.Forms.Maps.Distance.FromMeters(value);
        }

        /// <summary>
        /// Used whenever there is no dog location. Pins and boundaries are left as they are.
        /// </summary>
        private void SetDefaultMapPosition()
        {
            var mapSpan = _locationPointCalculator.DefaultPosition();
            findMyDogMap.MoveToRegion(mapSpan);
        }

        public ICommand PerformInteractCommand
        {
            get => (ICommand)(GetValue(PerformInteractCommandProperty));
            set => SetValue(PerformInteractCommandProperty, value);
        }

        public ICommand ShowMeAndMyDogCommand
        {
            get => (ICommand)(GetValue(ShowMeAndMyDogCommandProperty));
            set => SetValue(ShowMeAndMyDogCommandProperty, value);
        }
        
        public ICommand ToggleMapTypeCommand
        {
            get => (ICommand)(GetValue(ToggleMapTypeCommandProperty));
            set => SetValue(ToggleMapTypeCommandProperty, value);
        }
        
        public bool IsLiveTracking
        {
            get => (bool)(GetValue(IsLiveTrackingProperty));
            set => SetValue(IsLiveTrackingProperty, value);
        }

        /// <summary>
        /// Writing this property also raises CanExecuteChanged on ShowMeAndMyDogCommand so its
        /// button enables or disables at once. That cast needs ShowMeAndMyDogCommand to be a
        /// non-null IBaseCommand before any write, which the constructor ensures by assigning the
        /// command before any gesture can run.
        /// </summary>
        public bool UserHasInteractedWithMap
        {
            get => (bool)(GetValue(UserHasInteractedWithMapProperty));
            set
            {
                SetValue(UserHasInteractedWithMapProperty, value);
                ((IBaseCommand)ShowMeAndMyDogCommand).RaiseCanExecuteChanged();
            }
        }

        public MapType MapType
        {
            get => (MapType)(GetValue(MapTypeProperty));
            set => SetValue(MapTypeProperty, value);
        }
        
        public ICommand TurnOnDogFinderCommand
        {
            get => (ICommand)(GetValue(TurnOnDogFinderCommandProperty));
            set => SetValue(TurnOnDogFinderCommandProperty, value);
        }
    }
}
