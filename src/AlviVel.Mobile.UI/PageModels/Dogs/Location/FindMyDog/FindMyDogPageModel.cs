/*
 * Runs a modal screen that follows one dog's GPS monitor live, from the first fetch through
 * subscription to periodic refresh. Init stores the dog. OnAppearing calls StartListening, which
 * attaches the connection-state and indoor-timer handlers and runs UpdateForDog. That method
 * checks connectivity, fetches the monitor fresh, starts live tracking and subscribes, then starts
 * keep-alives, a one-second refresh and screen-on. The initial snapshot, the subscription
 * acknowledgement and each live update all pass through UpdateForMonitor, which sets the
 * indicators, display mode, position and fix-time tracking set. App suspension and OnDisappearing
 * tear this down through StopListening, and resuming restarts it unless the monitor went idle in
 * the meantime.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Common.Location;
using AlviVel.Common.Monitors;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Time;
using AlviVel.Location.AppService.DataTransfer.Dtos;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Connections.API.Location;
using AlviVel.Mobile.Connections.API.Location.SignalR;
using AlviVel.Mobile.Connections.API.Location.SignalR.Observer;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Interfaces.DeviceDisplay;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.Services.Haptic;
using AlviVel.Mobile.UI.Services.Location.KeepAlive;
using AlviVel.Mobile.UI.Services.Location.TimeLanguage;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Sound;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Mobile.Utilities.Utilities.Interval;
using Xamarin.Forms.Maps;
using SignalR = AlviVel.Mobile.Connections.API.Location.SignalR;
using AlviVel.Maybe;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog
{
    /// <summary>
    /// Passing this instance to the subscriber routes the subscriber's callbacks into
    /// OnSubscriptionAcknowledged and OnLiveMonitorUpdate.
    /// </summary>
    public class FindMyDogPageModel
        : AlviVelPageModel, INonDisruptableModal, IAlviVelGpsObserver.LiveUpdate, IAlviVelGpsObserver, IAlviVelGpsObserver.SubscriptionAcknowledged
    {
        private readonly IDogMonitorService          _dogMonitorService;
        private readonly ILocationSubscriber         _subscriber;
        private readonly ITimeNow                    _timeNow;
        private readonly IActionOnInterval           _actionOnInterval;
        private readonly IConnectivity               _connectivity;
        private readonly IPeriodicKeepAliveSender    _periodicKeepAliveSender;
        private readonly ILocationClientApi          _locationClientApi;
        private readonly ILocationTimeLanguage       _locationTimeLanguage;
        private readonly IHapticFeedback             _hapticFeedback;
        private readonly IAudibleFeedback            _audibleFeedback;
        private readonly IFindMyDogFixTrackingService _findMyDogFixTrackingService;
        private readonly IDeviceDisplay              _deviceDisplay;
        private readonly IMessenger                  _messenger;
        /// <summary>
        /// One-shot countdown for the indoors warning. SetDisplayMode starts it on WaitingForFix,
        /// and its Elapsed handler is attached only while listening.
        /// </summary>
        private readonly Timer                       _indoorWarningTimer;

        /// <summary>
        /// If the display is still in WaitingForFix when this minute runs out, the indoors warning
        /// is shown.
        /// </summary>
        private readonly TimeSpan       _indoorDogWarningWaitingPeriod = TimeSpan.FromSeconds(60);
        /// <summary>
        /// How long ReadyToShowMap is held when the monitor first becomes Located, before the
        /// display switches to Located.
        /// </summary>
        private readonly TimeSpan       _locatedTransitionPeriod       = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Throttle for TryPerformKnock. With a knock at 10.0 s, a fresher fix at 11.5 s stays
        /// silent (1.5 s &lt; 2 s), but one at 12.1 s knocks.
        /// </summary>
        private readonly TimePeriod     _minimumPeriodBetweenHapticTaps = TimePeriod.FromSeconds(2);

        /// <summary>
        /// Nothing until the first knock, after which TryPerformKnock records when it fired.
        /// </summary>
        private Maybe<UtcTime>                _timeOfLastKnock            = Maybe<UtcTime>.Nothing;
        /// <summary>
        /// Latest Track result. It stays Nothing until UpdateForMonitor first runs, and
        /// UpdateTimeTrackedProperties reads its Value.
        /// </summary>
        private Maybe<TimeTrackingSet>        _timeTrackingSet            = Maybe<TimeTrackingSet>.Nothing;
        /// <summary>
        /// Nothing before the first snapshot, so UpdateForMonitor treats the first snapshot's state
        /// as its own predecessor.
        /// </summary>
        private Maybe<GpsSynchronisationState> _previousSynchronisationState = Maybe<GpsSynchronisationState>.Nothing;
        
        public FindMyDogPageModel(
            IDogMonitorService dogMonitorService,
            IModalService modalService,
            ILocationSubscriber subscriber,
            ITimeNow timeNow,
            IActionOnInterval actionOnInterval,
            IConnectivity connectivity,
            IPeriodicKeepAliveSender periodicKeepAliveSender,
            ILocationClientApi locationClientApi,
            ILocationTimeLanguage locationTimeLanguage,
            IHapticFeedback hapticFeedback,
            IFindMyDogFixTrackingService findMyDogFixTrackingService,
            IMessenger messenger,
            IGpsTransitionIndicatorViewModel gpsTransitionIndicatorViewModel,
            IAudibleFeedback audibleFeedback,
            IDeviceDisplay deviceDisplay)
        {
            _dogMonitorService = dogMonitorService;
            _subscriber = subscriber;
            _timeNow = timeNow;
            _actionOnInterval = actionOnInterval;
            _connectivity = connectivity;
            _periodicKeepAliveSender = periodicKeepAliveSender;
            _locationClientApi = locationClientApi;
            _locationTimeLanguage = locationTimeLanguage;
            _hapticFeedback = hapticFeedback;
            _findMyDogFixTrackingService = findMyDogFixTrackingService;
            _messenger = messenger;
            _audibleFeedback = audibleFeedback;
            _deviceDisplay = deviceDisplay;
            // Only closes the modals; unlike CancelLiveTrackingCommand, it does not ask the server
            // to stop live tracking.
            CancelCommand = new BaseCommand(async obj => await modalService.PopAll(true));
            TryAgainCommand = new BaseCommand(async obj =>
            {
                // Shows loading again before rerunning the whole start-up sequence, which ends in
                // either Complete or Failed.
                CurrentLoadingState = LoadingState.Loading;

                await UpdateForDog(Dog);
            });

            // Lets app suspend and resume stop and restart listening; OnDisappearing removes this
            // subscription.
            _messenger.Subscribe<AppLifecycleMessage>(this, HandleApplicationLifecycleMessage);

            // Built disabled with AutoReset off, so its Enabled flag also serves as the "countdown
            // running" check in SetDisplayMode.
            _indoorWarningTimer = new Timer(_indoorDogWarningWaitingPeriod.TotalMilliseconds) { AutoReset = false, Enabled = false };
            GpsTransitionIndicatorViewModel = gpsTransitionIndicatorViewModel;

            ToggleMapTypeCommand = new BaseCommand(obj => ToggleMapType());
            ToggleShowInfoCommand = new BaseCommand(obj => ShowTurningOnInfo = !ShowTurningOnInfo);
            ToggleDogFinderCommand = new BaseCommand(obj => DogFinderActive = !DogFinderActive);
            ToggleAwaitingFixInfoCommand = new BaseCommand(obj => ShowAwaitingFixInfo = !ShowAwaitingFixInfo);

            ToggleSoundEffectCommand = new BaseCommand(obj => ToggleSoundEffect());

            HideDogIndoorsWarningCommand = new BaseCommand(obj => ShowDogIndoorsWarning = false);
            CancelLiveTrackingCommand = new BaseCommand(async obj =>
            {
                // Asks the server to stop live tracking for this dog, then closes every modal.
                await _locationClientApi.StopLiveTracking(Dog.Id);

                await modalService.PopAll(true);
            });

            // Loading stays the state until UpdateForDog either completes or records a failure.
            CurrentLoadingState = LoadingState.Loading;
        }

        private void ToggleSoundEffect()
        {
            _audibleFeedback.ToggleState();
            // AllowSoundEffect is computed from _audibleFeedback and has no stored value, so
            // bindings learn of the toggle only through this notification.
            OnPropertyChanged(nameof(AllowSoundEffect));
        }

        /// <summary>
        /// On resume, listening restarts unless the dog's monitor went Idle in the background, in
        /// which case the modal closes. On suspend, the data is marked stale and listening is torn
        /// down.
        /// </summary>
        private async void HandleApplicationLifecycleMessage(object sender, AppLifecycleMessage message)
        {
            switch (message.Result)
            {
                case AppLifecycleMessage.Status.ResumeForegroundApplication:
                {
                    if (await IsResumeFlowRequired())
                    {
                        await StartListening();
                    }
                    else
                    {
                        CancelCommand.Execute(null);
                    }

                    break;
                }
                case AppLifecycleMessage.Status.SuspendForegroundApplication:
                {
                    // Marks what is on screen as out of date; UpdateForDog clears this once a
                    // restart succeeds.
                    OverlayStaleData = true;

                    // Stop polling, stop subscribing
                    await StopListening();

                    break;
                }
            }
        }

        private async Task<bool> IsResumeFlowRequired()
        {
            // Returns false only when the fetch succeeds, holds a value, is a LocationMonitor and
            // reports Idle. A failed fetch, or any other monitor kind or state, returns true, so
            // resuming goes ahead.
            var currentDogMonitorState = await _dogMonitorService.GetMonitorFresh(Dog.Id);
            var monitorIdledDuringSuspension = currentDogMonitorState is {Succeeded: true} &&
                                               currentDogMonitorState.Data.Value.HasValue &&
                                               currentDogMonitorState.Data.Value.Value.Monitor is LocationMonitor locationMonitor &&
                                               locationMonitor.GpsSynchronisationState == GpsSynchronisationState.Idle;

            return !monitorIdledDuringSuspension;
        }
        
        public Task Init(Dog dog)
        {
            // Every later call reads Dog.Id, so this must run before OnAppearing triggers
            // StartListening.
            Dog = dog;
            return Task.CompletedTask;
        }

        public override async void OnAppearing()
        {
            // Because the method awaits first, base.OnAppearing runs only after the start-up
            // sequence has finished.
            await StartListening();
            base.OnAppearing();
        }

        public override async void OnDisappearing()
        {
            await StopListening();
            // From here on, suspend and resume messages no longer reach this model.
            _messenger.Unsubscribe<AppLifecycleMessage>(this);
            base.OnDisappearing();
        }

        private async Task StartListening()
        {
            // Removing before adding leaves a single handler attached even when StartListening
            // runs again on resume.
            _subscriber.OnConnectionStateChanged -= OnSubscriberConnectionStateChanged;
            _subscriber.OnConnectionStateChanged += OnSubscriberConnectionStateChanged;

            _indoorWarningTimer.Elapsed -= IndoorDogWarningTimerElapsed;
            _indoorWarningTimer.Elapsed += IndoorDogWarningTimerElapsed;
            
            await UpdateForDog(Dog);
        }

        private void OnSubscriberConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            // Reads the state from the subscriber rather than from the event args. A Closed
            // connection puts the page into the server-unreachable failure state.
            if (ConnectionState == SignalR.ConnectionState.Closed)
            {
                DisplayServerConnectionFailure();
            }

            // ConnectionState has no backing field, so bindings see a new value only through this
            // manual notification.
            OnPropertyChanged(nameof(ConnectionState));
        }

        private void IndoorDogWarningTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // The warning appears only if the dog is still waiting for a fix when the minute runs
            // out.
            if (DisplayMode == FindMyDogDisplayMode.WaitingForFix)
            {
                ShowDogIndoorsWarning = true;
            }

            // Clearing Enabled lets SetDisplayMode start a fresh countdown on a later
            // WaitingForFix.
            _indoorWarningTimer.Enabled = false;
        }

        private async Task StopListening()
        {
            // Lets the screen sleep again; UpdateForDog turns this on after a successful start.
            _deviceDisplay.KeepScreenOn = false;

            _subscriber.OnConnectionStateChanged -= OnSubscriberConnectionStateChanged;
            _indoorWarningTimer.Elapsed -= IndoorDogWarningTimerElapsed;
            // Stopping also cancels a countdown that is still running, so it cannot fire after
            // teardown.
            _indoorWarningTimer.Stop();

            _periodicKeepAliveSender.StopSending();
            _actionOnInterval.Stop();

            await _subscriber.Unsubscribe(this);
        }

        /// <summary>
        /// Shared by the initial fetch and acknowledgement (isRealtimeUpdate false) and by live
        /// pushes (true); only live pushes can knock. Steps run in this order: indicators, display
        /// mode (which may wait five seconds), position, fix tracking, then the derived text and
        /// refresh interval.
        /// </summary>
        private async Task UpdateForMonitor(LocationMonitor locationMonitor, bool isRealtimeUpdate)
        {
            UpdateIndicators(locationMonitor);

            var previousSynchronisationState =
                _previousSynchronisationState.SelectOrElse(
                    synchronisationState => synchronisationState,
                    () => locationMonitor.GpsSynchronisationState);

            await SetDisplayMode(previousSynchronisationState, locationMonitor.GpsSynchronisationState);

            UpdatePosition(locationMonitor);

            // Track receives the fix time of the last known position (Nothing if there is none),
            // the contact timings read directly from ContactTimings.Value, and whether the update
            // is live.
            _timeTrackingSet = _findMyDogFixTrackingService.Track(
                locationMonitor.LastKnownPosition.Select(lastKnownGeoPoint => lastKnownGeoPoint.DataTime),
                locationMonitor.ContactTimings.Value,
                isRealtimeUpdate)
                .ToMaybe();

            // Knocks only when a live update brings a fix newer than the last one tracked, so
            // acknowledgements and repeated fixes stay silent.
            if (isRealtimeUpdate && _timeTrackingSet.Value.IsMoreRecentThanLastTrackedFix)
            {
                TryPerformKnock();
            }

            UpdateTimeTrackedProperties();
            UpdateIntervalForMode();
        }

        private void UpdatePosition(LocationMonitor locationMonitor)
        {
            // Without a last known position, the previous LastKnownPoint stays on the map.
            locationMonitor.LastKnownPosition.Do(lastKnownPoint =>
                {
                    LastKnownPoint = lastKnownPoint;
                });
        }

        /// <summary>
        /// Always returns true so it can sit inside the &amp;&amp; chain in UpdateForDog,
        /// refreshing indicators before the warm-up calls. Battery fields keep their old values
        /// when BatteryInfo is Nothing.
        /// </summary>
        private bool UpdateIndicators(LocationMonitor locationMonitor)
        {
            SignalStrength = locationMonitor.SignalStrength;

            locationMonitor.BatteryInfo.Do(batteryInfo =>
            {
                IsCharging = batteryInfo.IsCharging;
                BatteryLevelFraction = batteryInfo.BatteryLevelFraction;
            });

            return true;
        }

        private void TryPerformKnock()
        {
            var now = _timeNow.UtcNow;
            // The first knock always fires; after that, at least two seconds must pass between
            // knocks.
            if (_timeOfLastKnock.IsNothing() ||
                now - _timeOfLastKnock.Value >= _minimumPeriodBetweenHapticTaps)
            {
                _hapticFeedback.NotifySuccess();
                _audibleFeedback.NotifyIfEnabled();
                _timeOfLastKnock = _timeNow.UtcNow.ToMaybe();
            }
        }

        /// <summary>
        /// Maps the monitor's GPS state onto the page's display mode and resets UI flags that only
        /// apply in particular modes.
        /// </summary>
        private async Task SetDisplayMode(GpsSynchronisationState oldGpsSynchronisationState, GpsSynchronisationState newGpsSynchronisationState)
        {
            // The Enabled check starts the countdown once per wait instead of on every
            // WaitingForFix update.
            if (newGpsSynchronisationState == GpsSynchronisationState.WaitingForFix &&
                !_indoorWarningTimer.Enabled)
            {
                _indoorWarningTimer.Start();
            }

            switch (newGpsSynchronisationState)
            {
                // Idle and TurningOn share the TurningOn screen.
                case GpsSynchronisationState.Idle:
                case GpsSynchronisationState.TurningOn:
                {
                    DisplayMode = FindMyDogDisplayMode.TurningOn;
                    break;
                }
                case GpsSynchronisationState.WaitingForFix:
                {
                    DisplayMode = FindMyDogDisplayMode.WaitingForFix;
                    break;
                }
                case GpsSynchronisationState.Located:
                {
                    // Example: WaitingForFix then Located shows ReadyToShowMap, waits five
                    // seconds, then shows Located, while Located then Located goes straight to
                    // Located. On the first snapshot the old state equals the new one, so an
                    // already-located dog skips the transition.
                    if (oldGpsSynchronisationState != GpsSynchronisationState.Located)
                    {
                        DisplayMode = FindMyDogDisplayMode.ReadyToShowMap;

                        // The flag resets below and the stored previous state are updated only
                        // after this delay. An update arriving during these five seconds therefore
                        // still sees the older state.
                        await Task.Delay(_locatedTransitionPeriod);

                        DisplayMode = FindMyDogDisplayMode.Located;
                    }
                    else
                    {
                        DisplayMode = FindMyDogDisplayMode.Located;
                    }

                    break;
                }
            }

            if (DisplayMode != FindMyDogDisplayMode.WaitingForFix)
            {
                // The indoors warning belongs only to the waiting screen and is cleared in every
                // other mode.
                ShowDogIndoorsWarning = false;
            }

            if (DogFinderActive && DisplayMode != FindMyDogDisplayMode.Located)
            {
                // The dog finder is offered only on the Located screen, so it is switched off in
                // every other mode.
                DogFinderActive = false;
            }

            _previousSynchronisationState = newGpsSynchronisationState.ToMaybe();
        }

        private void UpdateIntervalForMode()
        {
            // Sets the refresh cadence: 750 ms while waiting for a fix or on the ready screen,
            // 1000 ms in TurningOn and Located.
            _actionOnInterval.ChangeInterval(TimeSpan.FromMilliseconds(
                DisplayMode switch
                {
                    FindMyDogDisplayMode.WaitingForFix => 750,
                    FindMyDogDisplayMode.ReadyToShowMap => 750,
                    _ => 1000
                }));
        }

        private async Task<bool> TryStartLiveTracking(Guid dogId)
        {
            var startResult = await _locationClientApi.StartLiveTrackingForFind(dogId);
            return startResult.Succeeded;
        }

        private async Task<bool> TrySubscribe(Guid dogId, UtcTime nextMessageExpectedAt, bool hasLostContact)
        {
            // The expected time of the next message and the lost-contact flag are passed on to the
            // subscriber unchanged.
            var subscribeResult = await _subscriber.SubscribeWithForcedRetry(dogId, this, nextMessageExpectedAt, hasLostContact);
            return subscribeResult.Succeeded;
        }

        private async Task<bool> TryWarmupAndSubscribe(Guid dogId, UtcTime nextMessageExpectedAt, bool hasLostContact)
        {
            // Short-circuits, so subscription is attempted only after live tracking has started;
            // either failure returns false.
            return await TryStartLiveTracking(dogId) &&
                   await TrySubscribe(dogId, nextMessageExpectedAt, hasLostContact);
        }

        private async Task UpdateForDog(Dog dog)
        {
            // Offline is reported as its own reason, distinct from a server failure, and skips the
            // fetch.
            if (!_connectivity.IsConnected)
            {
                CurrentLoadingState = LoadingState.Failed;
                FailureReason = LoadingFailureReason.PhoneOffline;
                return;
            }

            var monitorRetrievalResult = await _dogMonitorService.GetMonitorFresh(dog.Id);

            // Each condition must hold in order: the fetch succeeded, a monitor exists, it is a
            // LocationMonitor, indicators are refreshed, live tracking started, and the
            // subscription was made. Any false result falls through to the server-unreachable
            // failure.
            if (monitorRetrievalResult.Succeeded &&
                monitorRetrievalResult.Data.Value.HasValue &&
                monitorRetrievalResult.Data.Value.Value.Monitor is LocationMonitor locationMonitor &&
                UpdateIndicators(locationMonitor) &&
                await TryWarmupAndSubscribe(
                    dog.Id,
                    locationMonitor.ContactTimings.Value.NextMessageExpectedAt,
                    locationMonitor.LostContactInfo.IsSomething()))
            {
                await UpdateForMonitor(locationMonitor, false);
                await _periodicKeepAliveSender.BeginSending(dog.Id);
                // Starts the periodic refresh of the fix-age text and the indicator image.
                _actionOnInterval.Begin(UpdateTimeTrackedProperties, TimeSpan.FromSeconds(1));
                _deviceDisplay.KeepScreenOn = true;
                // Success clears the stale overlay set on suspend and shows the content.
                OverlayStaleData = false;
                CurrentLoadingState = LoadingState.Complete;
                return;
            }

            DisplayServerConnectionFailure();
        }

        public bool? IsCharging
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public double? BatteryLevelFraction
        {
            get => GetField<double>();
            set => SetField(value);
        }

        public SignalStrength SignalStrength
        {
            get => GetField<SignalStrength>();
            set => SetField(value);
        }

        public FindMyDogDisplayMode DisplayMode
        {
            get => GetField<FindMyDogDisplayMode>();
            set => SetField(value);
        }

        public Dog Dog
        {
            get => GetField<Dog>();
            set => SetField(value);
        }

        public GeoPoint LastKnownPoint
        {
            get => GetField<GeoPoint>();
            set => SetField(value);
        }

        public MapType MapType
        {
            get => GetField<MapType>();
            set => SetField(value);
        }

        public LoadingFailureReason FailureReason
        {
            get => GetField<LoadingFailureReason>();
            set => SetField(value);
        }

        public LoadingState CurrentLoadingState
        {
            get => GetField<LoadingState>();
            set => SetField(value);
        }

        public bool AllowSoundEffect => _audibleFeedback.IsEnabled;

        public bool OverlayStaleData
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public bool ShowTurningOnInfo
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public bool ShowAwaitingFixInfo
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public string LastGpsFixMessage
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public bool ShowDogIndoorsWarning
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public bool DogFinderActive
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public IGpsTransitionIndicatorViewModel GpsTransitionIndicatorViewModel { get; }

        public SignalR.ConnectionState ConnectionState
        {
            get => _subscriber.ConnectionState;
        }

        public ICommand HideDogIndoorsWarningCommand { get; }
        public ICommand ToggleSoundEffectCommand { get; }
        public ICommand TryAgainCommand { get; }
        public ICommand ToggleShowInfoCommand { get; }
        public ICommand ToggleDogFinderCommand { get; }
        public ICommand ToggleAwaitingFixInfoCommand { get; }
        public ICommand ToggleMapTypeCommand { get; }
        public ICommand CancelLiveTrackingCommand { get; }

        /// <summary>
        /// Shared failure state for a Closed connection and for any failed step of UpdateForDog.
        /// </summary>
        private void DisplayServerConnectionFailure()
        {
            CurrentLoadingState = LoadingState.Failed;
            FailureReason = LoadingFailureReason.ServerUnreachable;
        }

        public async Task OnLiveMonitorUpdate(LiveMonitorUpdate liveMonitorUpdate)
        {
            // Live pushes count as realtime and are the only path that can trigger a knock.
            await UpdateForMonitor(liveMonitorUpdate.LocationMonitor, true);
        }

        public async Task OnSubscriptionAcknowledged(LiveMonitorUpdate liveMonitorUpdate)
        {
            // The acknowledgement snapshot is processed like the initial fetch, so it never
            // knocks.
            await UpdateForMonitor(liveMonitorUpdate.LocationMonitor, false);
        }

        /// <summary>
        /// Runs from UpdateForMonitor and on every interval tick, and reads _timeTrackingSet.Value
        /// on each call.
        /// </summary>
        private void UpdateTimeTrackedProperties()
        {
            // With no fix start time, the text becomes a single space. Located and ReadyToShowMap
            // use the located wording; other modes show the approximate time since the fix, both
            // measured against the current UTC time.
            LastGpsFixMessage = _timeTrackingSet.Value.StartTime.SelectOrElse(
                lastFix => DisplayMode is FindMyDogDisplayMode.Located or FindMyDogDisplayMode.ReadyToShowMap
                    ? _locationTimeLanguage.GetTimeForLocatedMonitor(lastFix, _timeNow.UtcNow)
                    : _locationTimeLanguage.GetApproximateTimeSinceGpsFix(lastFix, _timeNow.UtcNow),
                () => " ");

            // The heading section is told whether the GPS is turning on and when the next message
            // is expected.
            GpsTransitionIndicatorViewModel.SetHeadingSectionForNow(
                DisplayMode == FindMyDogDisplayMode.TurningOn, _timeTrackingSet.Value.MonitorContactTimings.NextMessageExpectedAt);

            // ReadyToShowMap and Located both show the fix-found image.
            GpsTransitionIndicatorViewModel.FlipImage(DisplayMode switch
            {
                FindMyDogDisplayMode.TurningOn => IndicatorState.TurningOn,
                FindMyDogDisplayMode.WaitingForFix => IndicatorState.WaitingForFix,
                _ => IndicatorState.FixFound,
            });
        }

        private void ToggleMapType()
        {
            // Flips between Hybrid and Street views.
            MapType = MapType switch
            {
                MapType.Hybrid => MapType.Street,
                MapType.Street => MapType.Hybrid,
            };
        }
    }
}
