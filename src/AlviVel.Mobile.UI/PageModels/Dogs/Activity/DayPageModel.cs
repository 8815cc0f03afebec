/*
 * Loads one dog's activity for one day, copies its figures into a DayPageActivityDayViewSource
 * that the page binds to, and keeps CurrentLoadingState in step. Init, UpdateSelectedDog, the
 * commands, messenger messages, current-dog changes, an SDK distance-adjustment subscription and
 * live GPS callbacks all lead to TryLoadDataForDay, which reads the day from
 * IActivityDayPageCache. It then runs the day summary, the step blocks and the activity blocks in
 * turn, and only when all three succeed is the state Complete. _dog, _day and _requestedDate are
 * shared by every path: _day's date picks which day a reload fetches, and the location banner gets
 * a monitor only when that day is today. Pull-to-refresh and live updates invalidate the cache
 * before reloading, so the next read goes past cached data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common;
using AlviVel.Common.Async;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Legacy;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Logging;
using AlviVel.Common.Monitors;
using AlviVel.Location.AppService.DataTransfer.Dtos;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Facades.Activity;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Models.Extensions;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.ViewModels.Activity;
using AlviVel.Common.Shared.Enums;
using AlviVel.Mobile.UI.Services.UI.PullToRefresh;
using AlviVel.Sdk;
using AlviVel.Sdk.Subscriptions;
using AlviVel.Mobile.UI.Services.Activity;
using AlviVel.Mobile.UI.Services.Distances;
using AlviVel.Mobile.UI.Services.Languages;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Services.Messages;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Refresh;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using AlviVel.Common.Time;
using AlviVel.Mobile.Connections.API.Location.SignalR;
using AlviVel.Mobile.Connections.API.Location.SignalR.Observer;
using AlviVel.Mobile.Models.Base;
using AlviVel.Mobile.UI.Services.Monitors;
using AlviVel.Xamvvm.Core;
using AlviVel.Mobile.UI.ViewModels;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.DependencyInjection;
using Dog = AlviVel.Common.Domain.Dog;
using ActivityDay = AlviVel.Mobile.Models.ActivityDay;
using ActivityBlockIncludingCumulativeDayValues = AlviVel.Mobile.ViewModels.ActivityBlockIncludingCumulativeDayValues;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Activity
{
    /// <summary>
    /// Implementing the GPS observer interfaces lets ILocationSubscriber call back into this page
    /// model with OnLiveMonitorUpdate and OnSubscriptionAcknowledged once
    /// UpdateAlviVelGpsActivityBanner has subscribed it.
    /// </summary>
    public class DayPageModel : HistoryBasePageModel, IPullToRefreshPageModel, IAlviVelGpsObserver.LiveUpdate, IAlviVelGpsObserver, IAlviVelGpsObserver.SubscriptionAcknowledged
    {
        /// <summary>
        /// Chains to the dog overload with a null dog, which then resolves every dependency from
        /// StaticServiceProvider.
        /// </summary>
        public DayPageModel()
            : this(null)
        {
        }

        /// <summary>
        /// Each service comes from StaticServiceProvider.GetRequiredService, so this overload
        /// depends on all of these types being registered before a page is built.
        /// </summary>
        public DayPageModel(Dog dog) : this(dog,
                StaticServiceProvider.GetRequiredService<IApplicationState>(),
                StaticServiceProvider.GetRequiredService<Interfaces.Facades.IDogFacade>(),
                StaticServiceProvider.GetRequiredService<IMessenger>(),
                StaticServiceProvider.GetRequiredService<IMotivationalMessages>(),
                StaticServiceProvider.GetRequiredService<ICultureAccessor>(),
                StaticServiceProvider.GetRequiredService<IDistanceUnitService>(),
                StaticServiceProvider.GetRequiredService<ITimeNow>(),
                StaticServiceProvider.GetRequiredService<ILocalisedDateTimeProvider>(),
                StaticServiceProvider.GetRequiredService<ITimeZoneProvider>(),
                StaticServiceProvider.GetRequiredService<IPlatformTimeZone>(),
                StaticServiceProvider.GetRequiredService<IValvoLiodk>(),
                StaticServiceProvider.GetRequiredService<ICurrentChanger<Dog>>(),
                StaticServiceProvider.GetRequiredService<IRefreshDogService>(),
                StaticServiceProvider.GetRequiredService<IModalService>(),
                StaticServiceProvider.GetRequiredService<IDayPageDistanceService>(),
                StaticServiceProvider.GetRequiredService<ITimeZoneInfoGetter>(),
                StaticServiceProvider.GetRequiredService<IPendingFetchUploadViewModel>(),
                StaticServiceProvider.GetRequiredService<IPullToRefreshStrategy>(),
                StaticServiceProvider.GetRequiredService<IActivityDayPageCache>(),
                StaticServiceProvider.GetRequiredService<IDogMonitorService>(),
                StaticServiceProvider.GetRequiredService<ILocationSubscriber>(),
                StaticServiceProvider.GetRequiredService<ILocationActivityStatusViewModel>(),
                StaticServiceProvider.GetRequiredService<IFetchBannerViewModel>(),
                StaticServiceProvider.GetRequiredService<IDevicePlatformService>(),
                StaticServiceProvider.GetRequiredService<INaturalLanguageService>()
            )
        {
        }

        /// <summary>
        /// Only some services are kept here; the rest go to the base class, whose members
        /// (_messenger, _timeNow, _modalService, L and others) this class uses throughout.
        /// </summary>
        public DayPageModel(Dog dog, IApplicationState state, Interfaces.Facades.IDogFacade dogFacade, IMessenger messenger, IMotivationalMessages motivationalMessages, ICultureAccessor cultureAccessor, IDistanceUnitService distanceUnitService, ITimeNow dateTimeService, ILocalisedDateTimeProvider dateTimeProvider, ITimeZoneProvider timeZoneProvider, IPlatformTimeZone platformTimezone, IValvoLiodk sdk, ICurrentChanger<Dog> currentDogService, IRefreshDogService refreshDogService, IModalService modalService, IDayPageDistanceService dayDistanceService, ITimeZoneInfoGetter timeZoneInfoGetter, IPendingFetchUploadViewModel pendingFetchUploadViewModel, IPullToRefreshStrategy pullToRefreshStrategy, IActivityDayPageCache activityDayPageCache, IDogMonitorService dogMonitorService, ILocationSubscriber locationSubscriber, ILocationActivityStatusViewModel locationActivityStatusViewModel, IFetchBannerViewModel fetchBannerViewModel, IDevicePlatformService devicePlatformService, INaturalLanguageService naturalLanguageService) : base(state, dogFacade, messenger, dateTimeService, dateTimeProvider, timeZoneProvider, modalService, timeZoneInfoGetter)
        {
            _platformTimeZone = platformTimezone;
            _motivationalMessages = motivationalMessages;
            _cultureAccessor = cultureAccessor;
            _timeZoneProvider = timeZoneProvider;
            _distanceUnitService = distanceUnitService;
            _sdk = sdk;
            _currentDogService = currentDogService;
            _refreshDogService = refreshDogService;
            _distanceService = dayDistanceService;
            _naturalLanguageService = naturalLanguageService;
            PullToRefreshStrategy = pullToRefreshStrategy;
            _activityDayPageCache = activityDayPageCache;
            _dogMonitorService = dogMonitorService;
            _locationSubscriber = locationSubscriber;
            _devicePlatformService = devicePlatformService;
            // RefreshCommand passes true, so it also refreshes the dog and invalidates the day
            // cache before reloading; RetryCommand only reloads the current day.
            RefreshCommand = new BaseCommand(f => RefreshActivityDay(true));
            RetryCommand = new BaseCommand(f => RefreshActivityDay());
            DistanceCalibrationCommand = new BaseCommand(f => OpenDistanceCalibrationModal());

            // The empty day, empty block list and Nothing dog give later code something to read
            // before Init or UpdateSelectedDog has loaded anything.
            _combinedActivityForDay = new CombinedActivityDay();
            _activityBlocks = new List<ActivityBlock>();
            // Built from fields inherited from the base class as well as the services passed in.
            ActivityDayViewSource = new DayPageActivityDayViewSource(_mapper, _dateTimeProvider, _platformTimeZone, _timeZoneProvider, L, _distanceUnitService, _distanceService, _dogMonitorService, _devicePlatformService, naturalLanguageService);
            _dog = Maybe<Dog>.Nothing;

            // A change of the current dog runs CurrentDogChanged, which reloads only while the day
            // view is visible.
            _currentDogService.Register(this, CurrentDogChanged);

            _messenger.Subscribe<OxyPlotMessage>(this, HandleOxyPlotStatusMessage);
            _messenger.Subscribe<DogGoalMessage>(this, HandleDogGoalChanged);
            _messenger.Subscribe<Messaging.Navigation.PopDogActivityDayPageMessage>(this, HandlePopDogActivityDayPageMessage);
            _messenger.Subscribe<ActivityMessage>(this, HandleActivityMessage);
            _messenger.Subscribe<BluetoothMonitorResultMessage>(this, HandleBluetoothMonitorResultMessage);

            // Registers this page model with the pending fetch/upload view model so that it can
            // reach the pull-to-refresh page.
            PendingFetchUploadViewModel = pendingFetchUploadViewModel.WithRegistration(((IPullToRefreshPageModel)this).ToMaybe());
            LocationActivityStatusViewModel = locationActivityStatusViewModel;
            FetchBannerViewModel = fetchBannerViewModel;
            // The page starts in Loading until the first load or TrySetLoadingState decides
            // otherwise.
            CurrentLoadingState = LoadingState.Loading;
        }

        /// <summary>
        /// async void because it is a messenger callback. Messages for other dogs are ignored.
        /// pullToRefresh true makes the reload refresh the dog and invalidate the cache first.
        /// </summary>
        private async void HandleActivityMessage(object sender, ActivityMessage message)
        {
            if (_dog.HasValue && message.Dog.Id == _dog.Value.Id)
            {
                await RefreshActivityDay(pullToRefresh: true);
            }
        }

        /// <summary>
        /// Stores the requested date before loading, so that reloads and the banner check have a
        /// day even while _day is still null. A failed cache read sets Failed and returns before
        /// the banner is touched. Only the day summary is bound here; step and activity blocks are
        /// loaded by TryLoadDataForDay.
        /// </summary>
        public async Task Init(Id<Dog> dogId, Date date)
        {
            _dog = await GetDomainDog(dogId);
            _requestedDate = date.ToMaybe();
            var result = await _activityDayPageCache.Get(_dog.Value, date);
            if (result.Failed)
            {
                CurrentLoadingState = LoadingState.Failed;
                return;
            }

            await LocationActivityStatusViewModel.Init(Maybe<LocationMonitor>.Nothing);

            _combinedActivityForDay = result.Data.Value;
            _day = result.Data.Value.ActivityDay;

            await BindData();
        }

        /// <summary>
        /// Does nothing without a selected dog. One monitor lookup feeds both the fetch banner and
        /// the GPS activity banner.
        /// </summary>
        private async Task UpdateForMonitor()
        {
            await _dog.Do(async dog =>
            {
                var dogMonitorResult = await _dogMonitorService.GetMonitor(dog.Id);
                UpdateFetchBanner(AttachedMonitorTypeCheckingService.Check(dogMonitorResult));
                await UpdateAlviVelGpsActivityBanner(dogMonitorResult);
            });
        }

        /// <summary>
        /// Only a successful lookup that returns a LocationMonitor shows a banner and subscribes
        /// this instance to live updates. A failed lookup, no monitor, or any other monitor type
        /// clears the banner.
        /// </summary>
        private async Task UpdateAlviVelGpsActivityBanner(Common.Shared.Monad.Result<Maybe<DogMonitor>> dogMonitorResult)
        {
            if (dogMonitorResult.Succeeded && dogMonitorResult.Data.HasValue && dogMonitorResult.Data.Value.HasValue)
            {
                switch (dogMonitorResult.Data.Value.Value.Monitor)
                {
                    case LocationMonitor locationMonitor: 
                        await InitialiseLocationBanner(locationMonitor.ToMaybe());
                        await _locationSubscriber.Subscribe(_dog.Value.Id, this);
                        break;
                    default:
                        await InitialiseLocationBanner(Maybe<LocationMonitor>.Nothing);
                        break;
                }
            }
            else
            {
                await InitialiseLocationBanner(Maybe<LocationMonitor>.Nothing);
            }
        }

        private async Task InitialiseLocationBanner(Maybe<LocationMonitor> locationMonitorMaybe)
        {
            if (locationMonitorMaybe.IsSomething())
            {
                // The location banner shows a monitor only when the viewed day is today by the
                // device's local time zone. Past days always get Nothing. Before a day has loaded,
                // the day Init asked for stands in.
                var dayBeingViewedIsToday = (_day?.Date ?? _requestedDate.OrElseDefault()) == _timeNow.DateNow(TimeZoneInfo.Local);
                await LocationActivityStatusViewModel.Init(dayBeingViewedIsToday ? locationMonitorMaybe : Maybe<LocationMonitor>.Nothing);
            }
            else
            {
                // Nothing is passed straight through, which clears the banner.
                await LocationActivityStatusViewModel.Init(locationMonitorMaybe);
            }
        }

        /// <summary>
        /// Without a selected dog the fetch banner is left untouched.
        /// </summary>
        private void UpdateFetchBanner(PossibleMonitorType possibleMonitorType)
        {
            _dog.Do(dog => FetchBannerViewModel.Init(dog, possibleMonitorType));
        }

        /// <summary>
        /// async void override. The banner is cleared first so that a stale monitor is not shown
        /// while the lookup runs; UpdateForMonitor at the end may subscribe to live updates again
        /// after OnDisappearing removed them.
        /// </summary>
        public override async void OnAppearing()
        {
            await LocationActivityStatusViewModel.Init(Maybe<LocationMonitor>.Nothing);
            base.OnAppearing();
            TrySetLoadingState();
            await PendingFetchUploadViewModel.CheckCurrentState();
            await UpdateForMonitor();
        }

        /// <summary>
        /// Offline gives Failed. Online with MonitorLoaded false gives Loading, and online with the
        /// monitor loaded gives Complete. For example, the first appearance before TryGetDogMonitor
        /// has succeeded stays in Loading.
        /// </summary>
        private void TrySetLoadingState()
        {
            CurrentLoadingState = IsNetworkConnected ? LoadingState.Complete : LoadingState.Failed;

            if (CurrentLoadingState == LoadingState.Complete && !MonitorLoaded) CurrentLoadingState = LoadingState.Loading;
        }

        /// <summary>
        /// Stops live GPS callbacks while the page is hidden. OnAppearing subscribes again through
        /// UpdateForMonitor.
        /// </summary>
        public override void OnDisappearing()
        {
            _locationSubscriber.Unsubscribe(this);
            base.OnDisappearing();
        }

        /// <summary>
        /// Ignored while another selection is running or when no id is given. The dog is fetched
        /// again only when the id differs from the current one. Every exception is caught, so
        /// IsBusy and IsRefreshing are reset on every path.
        /// </summary>
        public async Task UpdateSelectedDog(Maybe<Id<Dog>> maybeSelectedDogId)
        {
            if (IsBusy || !maybeSelectedDogId.HasValue)
                return;

            IsRefreshing = true;
            IsBusy = true;

            try
            {
                if (!_dog.HasValue || maybeSelectedDogId.Value.AsGuid != _dog.Value.Id)
                {
                    _dog = await GetDomainDog(maybeSelectedDogId.Value);
                }

                if (_dog is { HasValue: true, Value: var dog})
                {
                    // Clearing the cached time zone, the blocks and the cumulative block cache
                    // stops the previous dog's values from carrying over to this dog.
                    _dogTimeZone = null;
                    _activityBlocks = new List<ActivityBlock>();
                    ActivityDayViewSource.CachedCumulativeActivityBlocks = ActivityBlockIncludingCumulativeDayValues.CreateEmptyCacheOfActivityBlocks();
                    L.Log(LogEntry.Debug(this, LogData.Create($"Load activity day for {_dog.Value.Name}")));
                    await TryLoadDataForDay(dog);
                    SubscribeDog(dog);                    
                }
            }
            catch (Exception ex)
            {
                L.Log(LogEntry.Error(this, LogData.Create(ex, "Error selecting dog on DayPage")));
            }

            IsBusy = false;
            IsRefreshing = false;
        }

        /// <summary>
        /// Removing this instance's earlier domain subscriptions first means only the current dog's
        /// distance adjustments drive it. Each adjustment rebinds the step blocks from the already
        /// loaded _combinedActivityForDay and does not fetch again.
        /// </summary>
        private void SubscribeDog(Dog dog)
        {
            var sdk = _sdk.Domain;
            sdk.Unsubscribe(this);
            sdk.Subscribe(DogSubscription.DogDistanceAdjustment(this, dog))
                .Subscribe(async s => await TryLoadStepBlocksForDay());
        }

        /// <summary>
        /// Acts only on a successful goal change for the selected dog, and only when the shown day
        /// is today in the dog's time zone. The goal is written into _day in place and the view is
        /// rebound.
        /// </summary>
        private async void HandleDogGoalChanged(object sender, DogGoalMessage message)
        {
            if (!_dog.HasValue) return;
            var modelDog = MapToModelDog(_dog.Value);
            if (message.Dog?.Id == modelDog.Id && message.Result == DogGoalMessage.Status.Success && _day?.Date == _timeNow.LocalNow(SelectedDogTimeZone).Date)
            {
                if (_day != null) _day.UserGoal = message.ExerciseGoal;
                await BindData();
            }
        }

        /// <summary>
        /// Pull-to-refresh is disabled while the chart is being panned so that the gesture goes to
        /// the chart; RefreshActivityDay also returns early during panning.
        /// </summary>
        private void HandleOxyPlotStatusMessage(object sender, OxyPlotMessage message)
        {
            _isOxyPlotPanning = message.EventStatus == OxyPlotMessage.Status.Start;

            if (_isOxyPlotPanning)
            {
                PullToRefreshStrategy.DisablePullToRefresh();
            }
            else
            {
                PullToRefreshStrategy.EnablePullToRefresh();
            }
        }

        /// <summary>
        /// The monitor is fetched first, which can change CurrentLoadingState, even when there is
        /// no day to bind.
        /// </summary>
        private async Task BindData()
        {
            await TryGetDogMonitor();

            if (_day == null) return;

            ActivityDayViewSource.HasDataInTimeRange = _day.Blocks > 0;

            // Legacy is the default unless the selected dog's monitor is a RecognisedMonitor,
            // whose model version then picks the monitor-specific views.
            var monitorModelVersion = MonitorModelVersion.Legacy;
            if (MaybeDogMonitor.HasValue && MaybeDogMonitor.Value.Monitor is RecognisedMonitor recognisedMonitor)
            {
                monitorModelVersion = recognisedMonitor.MonitorVersion.Model;
            }
            ActivityDayViewSource.SetMonitorSpecificViews(monitorModelVersion);

            ActivityDayViewSource.Day = _day;
            ActivityDayViewSource.ActivityHeading = ActivityDayViewSource.DefaultDate();

            ActivityDayViewSource.CalculateProgress();
            ActivityDayViewSource.RunningMins = _day.TotalRunMinutes;
            ActivityDayViewSource.WalkingMins = _day.TotalWalkMinutes;
            ActivityDayViewSource.RestingMins = _day.TotalRestMinutes;

            ActivityDayViewSource.GoalActivityMins = _day.UserGoal;
            ActivityDayViewSource.TotalActivityMins = _day.Activeness;

            ActivityDayViewSource.PotteringMins = _day.TotalPotteringMinutes;
            // Zero or negative minutes show as "0". For example, 12 gives "12" and -3 gives "0".
            ActivityDayViewSource.RestingValue = ActivityDayViewSource.RestingMins > 0 ? ActivityDayViewSource.RestingMins.ToString() : "0";
            ActivityDayViewSource.PotteringValue = ActivityDayViewSource.PotteringMins > 0 ? ActivityDayViewSource.PotteringMins.ToString() : "0";
            ActivityDayViewSource.RestingUnit = ActivityDayViewSource.PotteringUnit = CommonResources.UnitsMins;

            ActivityDayViewSource.PlayingMins = _day.TotalPlayMinutes;
            ActivityDayViewSource.CaloriesKcals = _day.TotalCalories;
            ActivityDayViewSource.BindRestingAndPottering();

            BindMotivationalMessage();

            // Without a resolvable dog time zone the method returns here, and the previous
            // TimeOfDayNowDog value stays as it was.
            if (SelectedDogTimeZone is null)
                return;

            var localDogTimeNow = _timeNow.LocalNow(SelectedDogTimeZone);
            // The now-marker is set only when the shown day is the dog's current local date.
            // Viewing yesterday sets it to null.
            if (localDogTimeNow?.Date == _day?.Date)
            {
                ActivityDayViewSource.TimeOfDayNowDog = localDogTimeNow?.TimeOfDay;
            }
            else
            {
                ActivityDayViewSource.TimeOfDayNowDog = null;
            }
        }

        /// <summary>
        /// Called only from BindData after its _day null check. Messages are cached per dog id,
        /// day, message category and culture, so rebinding, or another instance of the page, shows
        /// the same text until one of those parts changes.
        /// </summary>
        private void BindMotivationalMessage()
        {
            if (!_dog.HasValue) return;

            var reference = string.Format("{0}~{1}~{2}~{3}", _dog.Value.Id, _day.Date.ToString(CultureInfo.InvariantCulture), _motivationalMessages.GetMessageCategory(_day), _cultureAccessor.GetCurrentCulture());

            if (MotivationalMessages.ContainsKey(reference))
            {
                ActivityDayViewSource.Motivation = MotivationalMessages[reference];
            }
            else
            {
                var motivation = _motivationalMessages.GetMessage(_day, SelectedDogTimeZone, _motivationalMessages.GetMessageCategory(_day));
                MotivationalMessages[reference] = motivation;
                ActivityDayViewSource.Motivation = motivation;
            }
        }

        /// <summary>
        /// Loading is set whether or not the day view is visible. The reload and monitor update run
        /// only while DayViewIsVisible is true.
        /// </summary>
        private async Task CurrentDogChanged(Maybe<Id<Dog>> maybeDogId)
        {
            CurrentLoadingState = LoadingState.Loading;

            if (_state.DayViewIsVisible)
            {
                await UpdateSelectedDog(maybeDogId);
                await UpdateForMonitor();
            }
        }

        private async void HandlePopDogActivityDayPageMessage(object sender, Messaging.Navigation.PopDogActivityDayPageMessage message)
        {
            await this.PopPageAsync(animated: true);
        }

        /// <summary>
        /// Reacts only to a successful result for the selected dog. It loads the dog's current
        /// local date, taken from its time zone with defaults, and not the day being viewed.
        /// bypassLoadingEffect false allows the loading state on a cache miss.
        /// </summary>
        private async void HandleBluetoothMonitorResultMessage(object sender, BluetoothMonitorResultMessage message)
        {
            if (message.Result != BluetoothMonitorResultMessage.Status.Success) return;
            if (!_dog.HasValue || message.Dog.Id != _dog.Value.Id) return;
            var currentDogDate = _timeNow.LocalNow(_timeZoneInfoGetter.GetTimeZoneInfoWtihDefaults(message.Dog)).Date;
            await TryLoadDataForDay(message.Dog, currentDogDate, bypassLoadingEffect: false);
        }

        public ICommand DistanceCalibrationCommand { get; }

        public ICommand RetryCommand { get; }

        /// <summary>
        /// Set by RefreshActivityDay. While true, TryLoadDataForDay skips the Loading state and
        /// delay on a cache miss.
        /// </summary>
        public bool IsPullToRefreshing
        {
            get => GetField<bool>();
            set => SetField<bool>(value);
        }

        public bool IsRefreshing
        {
            get => GetField<bool>();
            set => SetField<bool>(value);
        }

        /// <summary>
        /// Drives which of loading, failed or content the page shows. The value is stored through
        /// the base class's GetField/SetField.
        /// </summary>
        public LoadingState CurrentLoadingState
        {
            get => GetField<LoadingState>();
            set => SetField<LoadingState>(value);
        }

        public DayPageActivityDayViewSource ActivityDayViewSource
        {
            get => GetField<DayPageActivityDayViewSource>();
            set => SetField<DayPageActivityDayViewSource>(value);
        }

        /// <summary>
        /// The dog is read inside the initialiser callback and throws InvalidOperationException
        /// when none is selected. The modal's Load runs in the background so that pushing the page
        /// does not wait for it.
        /// </summary>
        private async Task OpenDistanceCalibrationModal()
        {
            await _modalService.Push<DistanceCalibrationPageModel>(viewModel =>
            {
                var dog = _dog.OrThrow(() => new InvalidOperationException("No dog selected on DayPageModel"));
                var dogId = new Id<Dog>(dog.Id);
                viewModel.Initialise(dogId);

                new BackgroundTasks(L).StartInBackground(async () => await viewModel.Load(), nameof(OpenDistanceCalibrationModal));
            }, true);
        }

        /// <summary>
        /// Returns whatever Maybe the SDK domain gives back for the dog's Guid.
        /// </summary>
        private async Task<Maybe<Dog>> GetDomainDog(Id<Dog> dogId)
        {
            return await _sdk.Domain.Get<Dog>(dogId.AsGuid);
        }

        #region Legacy Methods

        /// <summary>
        /// Returns early when a refresh is already running, the chart is panning or no dog is
        /// selected, and resets IsPullToRefreshing so the spinner stops. The dog is copied to
        /// maybeDog so the whole refresh uses one dog.
        /// </summary>
        private async Task RefreshActivityDay(bool pullToRefresh = false)
        {
            IsPullToRefreshing = pullToRefresh;
            var maybeDog = _dog;

            if (IsRefreshing || _isOxyPlotPanning || !maybeDog.HasValue)
            {
                IsPullToRefreshing = false;
                return;
            }

            IsRefreshing = true;

            try
            {
                // A pull refresh updates the dog first and then invalidates the cache, so the
                // following Get loads fresh data.
                if (pullToRefresh)
                {
                    await _refreshDogService.Refresh(pullToRefresh);
                    await _activityDayPageCache.Invalidate();
                }

                await UpdateForMonitor();
                await TryLoadDataForDay(maybeDog.Value);
            }
            finally
            {
                IsRefreshing = false;
                IsPullToRefreshing = false;
            }
        }

        /// <summary>
        /// Both live GPS callbacks run the same refresh.
        /// </summary>
        public Task OnLiveMonitorUpdate(LiveMonitorUpdate liveMonitorUpdate) => RefreshViewForLiveUpdate(liveMonitorUpdate);
        public Task OnSubscriptionAcknowledged(LiveMonitorUpdate liveMonitorUpdate) => RefreshViewForLiveUpdate(liveMonitorUpdate);

        /// <summary>
        /// The cache is invalidated so the live change is read. The reload bypasses the loading
        /// effect, and the banner takes the monitor carried by the update.
        /// </summary>
        private async Task RefreshViewForLiveUpdate(LiveMonitorUpdate value)
        {
            await _dog.Do(async dog =>
            {
                await _activityDayPageCache.Invalidate();
                await TryLoadDataForDay(dog, bypassLoadingEffect: true);
                await InitialiseLocationBanner(value.LocationMonitor.ToMaybe());
            });
        }

        private async Task TryLoadDataForDay(Dog dog, bool bypassLoadingEffect = false)
        {
            // This reloads the day currently shown, or the day Init asked for when none has loaded.
            if (_day != null)
                await TryLoadDataForDay(dog, _day.Date, bypassLoadingEffect);
            else if (_requestedDate.HasValue)
                await TryLoadDataForDay(dog, _requestedDate.Value, bypassLoadingEffect);
        }

        /// <summary>
        /// Offline sets Failed without touching the cache.
        /// </summary>
        private async Task TryLoadDataForDay(Dog dog,
                                             Date date,
                                             bool bypassLoadingEffect = false)
        {
            if (!IsNetworkConnected)
            {
                CurrentLoadingState = LoadingState.Failed;
                return;
            }

            // On a cache miss, and unless a pull refresh or a bypass is under way, Loading is
            // shown and held for 200 ms before the fetch.
            if (!await _activityDayPageCache.HasValue(dog, date))
            {
                if (!IsPullToRefreshing && !bypassLoadingEffect)
                {
                    CurrentLoadingState = LoadingState.Loading;
                    await Task.Delay(200);
                }
            }

            var activityForDayResult = await _activityDayPageCache.Get(dog, date);
            if (activityForDayResult.Failed)
            {
                CurrentLoadingState = LoadingState.Failed;
                return;
            }

            _combinedActivityForDay = activityForDayResult.Data.Value;

            // The && chain short-circuits: step blocks load only after the day summary succeeds,
            // and activity blocks only when both did. If the step blocks throw, activity blocks
            // are skipped and the state is Failed.
            var activityForToday = await TryLoadActivityForDay(dog);
            if (activityForToday)
                activityForToday = await TryLoadStepBlocksForDay();

            CurrentLoadingState = activityForToday && TryLoadActivityBlocksForDay(dog, _combinedActivityForDay) ? LoadingState.Complete : LoadingState.Failed;
        }

        /// <summary>
        /// On success, MaybeDogMonitor takes the returned Maybe and MonitorLoaded becomes true. On
        /// failure, the monitor is cleared and MonitorLoaded keeps its value. Both cases recompute
        /// the loading state, and exceptions are only logged.
        /// </summary>
        private async Task TryGetDogMonitor()
        {
            try
            {
                var dogMonitorResult = await _dogMonitorService.GetMonitor(_dog.Value.Id);
                if (dogMonitorResult.Succeeded)
                {
                    MaybeDogMonitor = dogMonitorResult.Data.Value;
                    MonitorLoaded = true;
                    TrySetLoadingState();
                }
                else
                {
                    MaybeDogMonitor = Maybe<DogMonitor>.Nothing;
                    TrySetLoadingState();
                }
            }
            catch (Exception ex)
            {
                L.Log(LogEntry.Error(this, LogData.Create(ex, "Error loading dog monitor")));
            }
        }

        /// <summary>
        /// OverrideUserGoalIfActivityIsToday comes from the base class. The resulting day becomes
        /// _day, NeedsFetch is copied, and BindData runs. Any exception is logged and reported as
        /// false.
        /// </summary>
        private async Task<bool> TryLoadActivityForDay(Dog dog)
        {
            try
            {
                var day = OverrideUserGoalIfActivityIsToday(_combinedActivityForDay.ActivityDay, dog);
                _day = day;
                NeedsFetch = _combinedActivityForDay.NeedsFetch;

                await BindData();

                return true;
            }
            catch (Exception ex)
            {
                L.Log(LogEntry.Error(this, LogData.Create(ex, "Error loading activity for day on DayPage")));
                return false;
            }
        }

        /// <summary>
        /// Cumulative values are computed against the view source's current Day, which BindData has
        /// set.
        /// </summary>
        private void UpdateCumulativeActivityBlocks(Dog dog,
                                                    IList<ActivityBlock> activityBlocks)
        {
            ActivityDayViewSource.UpdateCumulativeBlocks(ActivityDayViewSource.Day, dog.ToMaybe(), activityBlocks);
        }

        /// <summary>
        /// ToList builds a new list, so appending the next day's blocks leaves the cached
        /// collections unchanged. The day and the merged blocks go to the distance bindings as one
        /// tuple.
        /// </summary>
        private async Task<bool> TryLoadStepBlocksForDay()
        {
            try
            {
                var blocksFromThisDayOnly = _combinedActivityForDay.StepBlocksForToday;
                var blocksForNextDay = _combinedActivityForDay.StepBlocksForNextDay;
                var combinedBlocksForDayOverlap = blocksFromThisDayOnly.ToList();
                combinedBlocksForDayOverlap.AddRange(blocksForNextDay);
                await ActivityDayViewSource.UpdateDistanceBindings((_day, combinedBlocksForDayOverlap), true, _dog);
                return true;
            }
            catch (Exception ex)
            {
                L.Log(LogEntry.Error(this, LogData.Create(ex)));
                return false;
            }
        }

        /// <summary>
        /// _activityBlocks is replaced before the try, so it holds the new blocks even when the
        /// cumulative update throws and the result is false.
        /// </summary>
        private bool TryLoadActivityBlocksForDay(Dog dog, CombinedActivityDay combinedActivityDay)
        {
            var result = true;
            _activityBlocks = combinedActivityDay.ActivityBlocks.ToList();

            try
            {
                UpdateCumulativeActivityBlocks(_dog.Value, _activityBlocks);
            }
            catch (Exception ex)
            {
                L.Log(LogEntry.Error(this, LogData.Create(ex)));
                result = false;
            }

            if (!MaybeDogMonitor.HasValue)
            {
                return result;
            }

            return result;
        }

        /// <summary>
        /// Cached time zone for the selected dog, cleared by UpdateSelectedDog. The getter computes
        /// it on first use per dog. It stays null with no dog, and while it is null each access
        /// tries again.
        /// </summary>
        private TimeZoneInfo _dogTimeZone;
        private TimeZoneInfo SelectedDogTimeZone
        {
            get
            {
                if (_dogTimeZone == null && _dog is { HasValue: true, Value: var dog })
                {
                    var modelDog = MapToModelDog(dog);
                    _dogTimeZone = modelDog.GetTimeZoneInfo(_timeZoneProvider, L, _devicePlatformService);
                }

                return _dogTimeZone;
            }
        }

        private List<ActivityBlock> _activityBlocks;
        private Maybe<Dog> _dog;
        private CombinedActivityDay _combinedActivityForDay;
        private ActivityDay _day;
        /// <summary>
        /// Nothing until Init supplies a date. Used as the fallback day while _day is null.
        /// </summary>
        private Maybe<Date> _requestedDate = Maybe<Date>.Nothing;
        /// <summary>
        /// Set only by TryGetDogMonitor. BindData uses it to choose monitor-specific views.
        /// </summary>
        private Maybe<DogMonitor> MaybeDogMonitor { get; set; }
        private bool _isOxyPlotPanning;
        private readonly IMotivationalMessages _motivationalMessages;
        private readonly ICultureAccessor _cultureAccessor;
        private readonly IDistanceUnitService _distanceUnitService;
        private readonly IPlatformTimeZone _platformTimeZone;
        private readonly IValvoLiodk _sdk;
        private readonly ICurrentChanger<Dog> _currentDogService;
        private readonly IRefreshDogService _refreshDogService;
        private readonly IDayPageDistanceService _distanceService;
        private readonly IActivityDayPageCache _activityDayPageCache;
        private readonly IDogMonitorService _dogMonitorService;
        private readonly ILocationSubscriber _locationSubscriber;
        private readonly IDevicePlatformService _devicePlatformService;
        private readonly INaturalLanguageService _naturalLanguageService;

        public IPendingFetchUploadViewModel PendingFetchUploadViewModel { get; }

        /// <summary>
        /// The base class disposes first, then this instance's messenger registrations are removed;
        /// _messenger?. guards against a null messenger.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            _messenger?.Unsubscribe<ActivityDayDataResult>(this);
            _messenger?.Unsubscribe<OxyPlotMessage>(this);
            _messenger?.Unsubscribe<DogGoalMessage>(this);
            _messenger?.Unsubscribe<AppLifecycleMessage>(this);
            _messenger?.Unsubscribe<DogProfileMessage>(this);
            _messenger?.Unsubscribe<BluetoothMonitorResultMessage>(this);
        }

        /// <summary>
        /// Static, so it is shared by every DayPageModel for the app's lifetime and gains one entry
        /// per distinct dog, day, category and culture.
        /// </summary>
        private static readonly Dictionary<string, string> MotivationalMessages = new();

        /// <summary>
        /// Becomes true after the first successful monitor lookup and is never reset here.
        /// TrySetLoadingState keeps Loading until it is true.
        /// </summary>
        public bool MonitorLoaded { get; set; }

        /// <summary>
        /// Copied from the loaded combined day to tell the page whether the dog's data still needs
        /// a fetch.
        /// </summary>
        public bool NeedsFetch
        {
            get => GetField<bool>();
            set => SetField<bool>(value);
        }

        public ILocationActivityStatusViewModel LocationActivityStatusViewModel { get; }
        public IFetchBannerViewModel FetchBannerViewModel { get; }
        /// <summary>
        /// Enabled and disabled by HandleOxyPlotStatusMessage as chart panning starts and stops.
        /// </summary>
        public IPullToRefreshStrategy PullToRefreshStrategy { get; }

        #endregion
    }
}
