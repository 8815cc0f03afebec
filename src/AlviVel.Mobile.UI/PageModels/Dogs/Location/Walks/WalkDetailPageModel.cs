/*
 * Shows a recorded walk on a map and, while the page is visible, follows the dog's live location
 * monitor to track whether the device is charging. InitForRecordedWalk sets the dog, the date, the
 * waypoints and the map span. OnAppearing fetches a fresh monitor and, for a location monitor,
 * subscribes this page to live updates. The subscription callbacks and the initial fetch both feed
 * UpdateIndicators, and the charging state there enables or disables the Find My Dog command.
 * OnDisappearing unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Common.Location;
using AlviVel.Common.Monitors;
using AlviVel.Common.Timezone;
using AlviVel.Location.AppService.DataTransfer.Dtos;
using AlviVel.Location.AppService.DataTransfer.Dtos.Walks;
using AlviVel.Maybe;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Connections.API.Location.SignalR;
using AlviVel.Mobile.Connections.API.Location.SignalR.Observer;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog;
using AlviVel.Mobile.UI.Services.DeviceLocator;
using AlviVel.Mobile.UI.Services.Languages;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms.Maps;
using IBasePage = AlviVel.Xamvvm.Core.IBasePage;
using NavigationExtensions = AlviVel.Xamvvm.Core.NavigationExtensions;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Location.Walks
{
    public class WalkDetailPageModel
        : AlviVelPageModel
            , IWalkDetailPageModel
            , IAlviVelGpsObserver.LiveUpdate
            , IAlviVelGpsObserver.SubscriptionAcknowledged
    {
        private readonly IDogMonitorService _dogMonitorService;
        private readonly ILocationSubscriber _subscriber;
        private readonly IConnectivity _connectivity;
        private readonly IMessenger _messenger;
        private readonly ILocationPointCalculator _locationPointCalculator;
        private readonly ITimeZoneNameConverter _timeZoneNameConverter;
        private readonly INaturalLanguageService _naturalLanguageService;

        /// <summary>
        /// Stays Nothing until battery information arrives. While it is Nothing, Find My Dog stays
        /// disabled, the same as when the device is charging.
        /// </summary>
        private Maybe<bool> _isCharging = Maybe<bool>.Nothing;

        public WalkDetailPageModel(
            IDogMonitorService dogMonitorService,
            [InjectService] IModalService modalService,
            // Location
            ILocationSubscriber subscriber,
            // Network States
            IConnectivity connectivity,
            // Messaging
            IMessenger messenger,
            // UI logic
            ILocationPointCalculator locationPointCalculator,
            ITimeZoneNameConverter timeZoneNameConverter,
            INaturalLanguageService naturalLanguageService
        )
        {
            _dogMonitorService = dogMonitorService;
            _subscriber = subscriber;
            _connectivity = connectivity;
            _messenger = messenger;
            _locationPointCalculator = locationPointCalculator;
            _timeZoneNameConverter = timeZoneNameConverter;
            _naturalLanguageService = naturalLanguageService;

            CancelCommand = new BaseCommand(_ => modalService.PopAll());

            // Shows the loading state again and reruns the whole fetch-and-subscribe path for the
            // current Dog.
            TryAgainCommand = new BaseCommand(async _ =>
            {
                CurrentLoadingState = LoadingState.Loading;
                await UpdateForDog(Dog);
            });

            ToggleMapTypeCommand = new BaseCommand(_ => ToggleMapType());

            OpenFindMyDogCommand = new BaseCommand(
                async _ =>
                {
                    var page = this.GetPageAsNewInstance<FindMyDogPageModel>();
                    await page.GetPageModel().Init(Dog);
                    await NavigationExtensions.PushPageAsync(this, page);
                },
                () => _isCharging.SelectOrElse(isCharging => !isCharging, () => false)
            );

            // The page stays in Loading until UpdateForDog sets Complete or Failed.
            CurrentLoadingState = LoadingState.Loading;
        }

        public Dog Dog
        {
            get => GetField<Dog>();
            set => SetField(value);
        }

        /// <summary>
        /// Must run before the page appears, because OnAppearing reads Dog. Reads the time zone
        /// conversion with Value, so the DTO's time zone name must convert.
        /// </summary>
        public void InitForRecordedWalk(Dog dog, WalkPageDto walkPageDto)
        {
            Dog = dog;

            var timeZoneInfo = walkPageDto.TimeZoneName.ToTimeZoneInfo(_timeZoneNameConverter).Value;
            // Formats the start date in the walk's own time zone, as day, month name and year,
            // then upper-cases it.
            DateOfWalk = _naturalLanguageService.ToNaturalDate(
                walkPageDto.StartedAt.ToDate(timeZoneInfo),
                timeZoneInfo,
                DateTimeViewFormat.DayMonthNameYear
            ).ToUpper();

            Waypoints = walkPageDto.Waypoints;
            MapSpan = _locationPointCalculator.GetMapSpanOfCompleteRoute(Waypoints, 0.8);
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

        public string DateOfWalk
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public List<GeoPoint> Waypoints
        {
            get => GetField<List<GeoPoint>>();
            set => SetField(value);
        }

        public MapSpan MapSpan
        {
            get => GetField<MapSpan>();
            set => SetField(value);
        }

        public ICommand TryAgainCommand { get; }
        public ICommand ToggleMapTypeCommand { get; }
        public IBaseCommand OpenFindMyDogCommand { get; }

        /// <summary>
        /// The subscription fetch finishes before the base appearing logic runs.
        /// </summary>
        public override async void OnAppearing()
        {
            await StartListening();
            base.OnAppearing();
        }

        public override async void OnDisappearing()
        {
            await StopListening();
            _messenger.Unsubscribe<AppLifecycleMessage>(this);
            base.OnDisappearing();
        }

        private async Task StartListening()
        {
            await UpdateForDog(Dog);
        }

        private async Task StopListening()
        {
            await _subscriber.Unsubscribe(this);
        }

        /// <summary>
        /// Does nothing when the monitor has no battery information, so any earlier charging state
        /// is kept.
        /// </summary>
        private void UpdateIndicators(LocationMonitor locationMonitor)
        {
            locationMonitor.BatteryInfo.Do(batteryInfo =>
            {
                SetIsCharging(batteryInfo.IsCharging);
            });
        }

        /// <summary>
        /// When the phone is offline, the method stops before any network call and reports
        /// PhoneOffline rather than a server failure.
        /// </summary>
        private async Task UpdateForDog(Dog dog)
        {
            if (!_connectivity.IsConnected)
            {
                CurrentLoadingState = LoadingState.Failed;
                FailureReason = LoadingFailureReason.PhoneOffline;
                return;
            }

            var dogId = dog.Id;

            var monitorRetrievalResult = await _dogMonitorService.GetMonitorFresh(dogId);

            if (monitorRetrievalResult.Succeeded)
            {
                // Only a location monitor leads to a subscription and an indicator update. Any
                // other monitor type still ends in Complete, with charging left unknown.
                await monitorRetrievalResult.Data.Value.Do(async dogMonitor =>
                {
                    if (dogMonitor.Monitor is LocationMonitor locationMonitor)
                    {
                        await _subscriber.Subscribe(dogId, this);
                        UpdateIndicators(locationMonitor);
                    }
                });

                CurrentLoadingState = LoadingState.Complete;
            }
            else
            {
                DisplayServerConnectionFailure();
            }
        }

        private void DisplayServerConnectionFailure()
        {
            CurrentLoadingState = LoadingState.Failed;
            FailureReason = LoadingFailureReason.ServerUnreachable;
        }

        /// <summary>
        /// Alternates the map between street and hybrid views on each press.
        /// </summary>
        private void ToggleMapType()
        {
            MapType = MapType switch
            {
                MapType.Street => MapType.Hybrid,
                MapType.Hybrid => MapType.Street,
            };
        }

        /// <summary>
        /// Raising CanExecuteChanged makes any bound control re-evaluate whether Find My Dog is
        /// enabled.
        /// </summary>
        private void SetIsCharging(bool isCharging)
        {
            _isCharging = isCharging.ToMaybe();
            OpenFindMyDogCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Live updates and the subscription acknowledgement both just refresh the charging
        /// indicator, synchronously.
        /// </summary>
        public Task OnLiveMonitorUpdate(LiveMonitorUpdate liveMonitorUpdate)
        {
            UpdateIndicators(liveMonitorUpdate.LocationMonitor);

            return Task.CompletedTask;
        }

        public Task OnSubscriptionAcknowledged(LiveMonitorUpdate liveMonitorUpdate)
        {
            UpdateIndicators(liveMonitorUpdate.LocationMonitor);

            return Task.CompletedTask;
        }
    }
}
