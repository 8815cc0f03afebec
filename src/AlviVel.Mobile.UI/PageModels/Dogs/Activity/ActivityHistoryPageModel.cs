/*
 * Drives the activity history tab for one selected dog: it keeps that dog in _dog, loads the last
 * two months of activity into History through a cache, and pages further back when more items are
 * requested. Loads are started by page appearance, the refresh and retry commands, app resume,
 * activity and goal messages, Bluetooth monitor results and live location updates. Reloads run
 * under _pageReloadLock plus a reloading flag, and opening a day page goes through _pushDayLock
 * and _canNavigate. The dog's monitor sets both banners, and a location monitor subscribes this
 * model to live updates until the page disappears. _timeToFetchDataTo links the initial load to
 * paging: a load sets it to the start of its window, and each page moves it further back.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Activity.AppService.DataTransfer.Dtos;
using AlviVel.Common.Async;
using AlviVel.Common.DataTransferObjects;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Locking;
using AlviVel.Common.Logging;
using AlviVel.Common.Monitors;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Location.AppService.DataTransfer.Dtos;
using AlviVel.Maybe;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Connections.API.Activity;
using AlviVel.Mobile.Connections.API.Location.SignalR;
using AlviVel.Mobile.Connections.API.Location.SignalR.Observer;
using AlviVel.Mobile.Connections.API.Settings;
using AlviVel.Mobile.Connections.Version;
using AlviVel.Mobile.Interfaces.Facades;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Messaging.Navigation;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Models.Base;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Facades.Breeds;
using AlviVel.Mobile.UI.Facades.User;
using AlviVel.Mobile.UI.PageModels.Monitor;
using AlviVel.Mobile.UI.PageModels.UserAccount.NavigationPageModels;
using AlviVel.Mobile.UI.Services.Activity;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Services.Monitors;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Refresh;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Mobile.UI.Services.UI.PullToRefresh;
using AlviVel.Mobile.UI.ViewModels;
using AlviVel.Mobile.Utilities.ResultTypes;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Sdk;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms;
using Xamarin.Forms;
using Dog = AlviVel.Common.Domain.Dog;
using User = AlviVel.Mobile.Models.User;
using Device = Xamarin.Forms.Device;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Activity
{
    public class ActivityHistoryPageModel : HistoryBasePageModel, IPerformantTabChild, IPullToRefreshPageModel,
        IAlviVelGpsObserver.LiveUpdate
    {
        /// <summary>
        /// Stores the services, wires the commands and message subscriptions, and registers for
        /// current-dog changes. History stays empty and _dog stays Nothing until a dog is selected
        /// through HandleCurrentDogChanged.
        /// </summary>
        public ActivityHistoryPageModel(IApplicationState state, IUserFacade userFacade, IDogFacade dogFacade,
            IBreedFacade breedFacade, IMessenger messenger, ITimeNow timeNow, ILocalisedDateTimeProvider dateTimeProvider,
            ITimeZoneProvider timeZoneProvider, ICultureAccessor cultureAccessor, ICurrentChanger<Dog> currentDogService,
            IValvoLiodk sdk, IRefreshDogService refreshDogService, ILogger logger, BackgroundTasks backgroundTasks,
            IFetchModalPusher fetchModalPusher, IModalService modalService, ISettingsApi settingsApi,
            IDeviceSettingsService deviceSettingsService, IMainThreadInvoker mainThreadInvoker,
            ITimeZoneInfoGetter timeZoneInfoGetter, IPendingFetchUploadViewModel pendingFetchUploadViewModel,
            ILocationActivityStatusViewModel locationActivityStatusViewModel,
            IPullToRefreshStrategy pullToRefreshStrategy, IActivityHistoryCache activityHistoryCache,
            IDogMonitorService dogMonitorService, ILocationSubscriber locationSubscriber,
            IFetchBannerViewModel fetchBannerViewModel, IActivityClientApi activityClientApi) : base(state, dogFacade,
            messenger, timeNow, dateTimeProvider, timeZoneProvider, modalService, timeZoneInfoGetter)
        {
            _state.IsOnboarding = false;
            _dog = Maybe<Dog>.Nothing;
            _timeZoneProvider = timeZoneProvider;
            // The command parameter is cast directly, so it must be the ActivityDayDto bound to
            // the tapped row.
            SelectDayCommand = new BaseCommand(selectedItem => ShowActivityDayUnderLockAndDeselectDay((ActivityDayDto) selectedItem));
            
            // Refresh also refreshes the dog and invalidates the history cache. Retry only reloads
            // with whatever the cache holds.
            RefreshCommand = new BaseCommand(async _ => await ReloadResources(pullToRefresh: true));
            RetryCommand = new BaseCommand(async _ => await ReloadResources(pullToRefresh: false));
            
            FetchNowCommand = new BaseCommand(async _ => await _fetchModalPusher.Push(_dog.Value));
            
            _messenger.Subscribe<BluetoothMonitorResultMessage>(this, HandleMonitorUpdateMessage);
            _messenger.Subscribe<InvalidCredentialsMessage>(this, HandleInvalidCredentialsMessage);
            _messenger.Subscribe<DogGoalMessage>(this, async (subscriber, message) => await HandleDogGoalChanged(message));
            _messenger.Subscribe<AppLifecycleMessage>(this, HandleAppResume);
            _messenger.Subscribe<LowBatteryMessage>(this, HandleLowBatteryMessage);
            _messenger.Subscribe<ActivityMessage>(this, HandleActivityMessage);

            _userFacade = userFacade;
            _breedFacade = breedFacade;

            _cultureAccessor = cultureAccessor;
            _currentDogService = currentDogService;
            _sdk = sdk;
            _refreshDogService = refreshDogService;
            _logger = logger;
            _backgroundTasks = backgroundTasks;

            _fetchModalPusher = fetchModalPusher;

            _mainThreadInvoker = mainThreadInvoker;
            _activityHistoryCache = activityHistoryCache;
            _dogMonitorService = dogMonitorService;
            _locationSubscriber = locationSubscriber;

            // HandleCurrentDogChanged is the only place that sets _dog to a different dog. Other
            // handlers depend on it having run at least once.
            _currentDogService.Register(this, HandleCurrentDogChanged);
            
            // Keeps _dog in step with the domain store whenever the dog facade reports a fetch.
            _dogFacade.DogsFetched += OnDogFetched;

            _settingsApi = settingsApi;
            _deviceSettingsService = deviceSettingsService;
            
            PullToRefreshStrategy = pullToRefreshStrategy;
            // Registers this page with the pending-upload view model as its pull-to-refresh
            // target.
            PendingFetchUploadViewModel = pendingFetchUploadViewModel.WithRegistration(this.ToMaybe<IPullToRefreshPageModel>());
            LocationActivityStatusViewModel = locationActivityStatusViewModel;
            FetchBannerViewModel = fetchBannerViewModel;
            _activityClientApi = activityClientApi;
            
            LoadMoreItemsCommand = new BaseCommand(ReadyToLoadMoreItems);
            History = new FastObservableCollection<ActivityMonthDto>();
        }

        /// <summary>
        /// Pages backwards in time. For example, if _timeToFetchDataTo is 1 March, it requests 1
        /// December to 1 February and then moves the marker to 1 December, so the next call asks
        /// for 1 September to 1 November. It does nothing while no dog is selected or no load has
        /// set the marker.
        /// </summary>
        private async Task ReadyToLoadMoreItems(object arg)
        {
            if (!_currentDogService.Current.HasValue) return;
            if (!_timeToFetchDataTo.HasValue) return;

            IsLoadingMoreData = true;

            var timeToFetchDataFrom = _timeToFetchDataTo.Value.AddMonths(-3);
            var activityDataResult = await _activityClientApi.GetActivityMonthAndDaysByDate(
                timeToFetchDataFrom, 
                _timeToFetchDataTo.Value.AddMonths(-1), 
                new Id<Dog>(_currentDogService.Current.Value.AsGuid));
            // The marker moves back before the result is checked, so a failed page is not
            // requested again by the next call.
            _timeToFetchDataTo = timeToFetchDataFrom.ToMaybe();
            
            if (activityDataResult.Failed) 
            {
                // On failure IsLoadingMoreData is reset here, as the reset below is only reached
                // on success.
                CurrentLoadingState = Services.State.LoadingState.Failed; 
                IsLoadingMoreData = false;
                return;
            }
            
            // Older months are appended to the end of History, after the months already shown.
            if (activityDataResult.Data.Value.Any()) History.AddRange(activityDataResult.Data.Value);
            IsLoadingMoreData = false;
        }
        
        // Subscriptions

        private void HandleLowBatteryMessage(object o, LowBatteryMessage message)
        {
            // Pushes one warning modal for each dog named in the message.
            foreach (var dogName in message.DogNames)
                _modalService.Push<LowBatteryWarningPageModel>(model => model.Init(dogName));
        }

        /// <summary>
        /// Only messages for the displayed dog matter. Because pullToRefresh is true, the dog is
        /// refreshed and the cache invalidated before the reload.
        /// </summary>
        private async void HandleActivityMessage(object sender, ActivityMessage message)
        {
            if (_dog.HasValue && message.Dog.Id == _dog.Value.Id)
            {
                await ReloadResources(pullToRefresh: true);
            }
        }
        
        // Page life cycle
        public override async void OnAppearing()
        {
            // Order matters here: the loading state is shown first, then the upload state and
            // monitor banners are updated, and only then is history loaded.
            base.OnAppearing();
            
            TrySetLoadingState();
            await PendingFetchUploadViewModel.CheckCurrentState();
            await UpdateViewForDogMonitor();
            await LoadActivityDays();
        }

        public override void OnDisappearing()
        {
            // Ends the live location subscription that UpdateViewForDogMonitor starts for location
            // monitors. The next OnAppearing subscribes again.
            _locationSubscriber.Unsubscribe(this);
            
            base.OnDisappearing();
        }

        /// <summary>
        /// Copies _dog into a local first, so a dog change during the awaits cannot switch dogs
        /// partway through. If no dog is selected, neither banner is touched.
        /// </summary>
        private async Task UpdateViewForDogMonitor()
        {
            var dog = _dog;
            if (dog.HasValue)
            {
                var dogMonitorResult = await _dogMonitorService.GetMonitor(dog.Value.Id);

                // The fetch banner is updated from the lookup result even when the lookup failed.
                UpdateFetchBanner(AttachedMonitorTypeCheckingService.Check(dogMonitorResult));

                // The result carries a nested Maybe. Both layers must hold a value before the
                // monitor can be inspected.
                if (dogMonitorResult.Succeeded && dogMonitorResult.Data.HasValue &&
                    dogMonitorResult.Data.Value.HasValue)
                {
                    switch (dogMonitorResult.Data.Value.Value.Monitor)
                    {
                        // Only a location monitor shows the location banner and subscribes this
                        // model to live updates, which arrive in OnLiveMonitorUpdate.
                        case LocationMonitor locationMonitor:
                            await UpdateLocationBanner(locationMonitor.ToMaybe());
                            await _locationSubscriber.Subscribe(dog.Value.Id, this);
                            break;

                        // Bluetooth and unknown monitors both clear the location banner.
                        case BluetoothMonitor _:
                            await UpdateLocationBanner(Maybe<LocationMonitor>.Nothing);
                            break;

                        default:
                            await UpdateLocationBanner(Maybe<LocationMonitor>.Nothing);
                            break;
                    }
                }
                else
                {
                    await UpdateLocationBanner(Maybe<LocationMonitor>.Nothing);
                }
            }
        }

        private async Task UpdateLocationBanner(Maybe<LocationMonitor> maybeLocationMonitor) =>
            await LocationActivityStatusViewModel.Init(maybeLocationMonitor);

        /// <summary>
        /// Does nothing when no dog is selected.
        /// </summary>
        private void UpdateFetchBanner(PossibleMonitorType possibleMonitorType) =>
            _dog.Do(dog => FetchBannerViewModel.Init(dog, possibleMonitorType));

        private void TrySetLoadingState()
        {
            // Being offline marks the load as failed at once, which lets the retry view show
            // instead of a spinner.
            CurrentLoadingState = IsNetworkConnected ? Services.State.LoadingState.Loading : Services.State.LoadingState.Failed;
        }

        /// <summary>
        /// Replaces _dog with the fresh copy from the domain store. If the store no longer has that
        /// dog, the old value is kept rather than cleared.
        /// </summary>
        private async void OnDogFetched(object sender, DogsFetchedEventArgs e)
        {
            var localDog = _dog;
            if (localDog.HasValue)
            {
                var newLocalDog = await _sdk.Domain.Get<Dog>(localDog.Value.Id);
                if (newLocalDog.HasValue) _dog = newLocalDog;
            }
        }

        private async void HandleAppResume(object sender, AppLifecycleMessage message)
        {
            // Any known lifecycle status rechecks pending uploads before the status-specific
            // handling below.
            if (message.Result != AppLifecycleMessage.Status.Unknown) await PendingFetchUploadViewModel.CheckCurrentState();
            // This is an async void handler, so an exception escaping it would not reach any
            // awaiting caller. Every failure is therefore caught and logged here.
            try
            {
                if (message.Result == AppLifecycleMessage.Status.ResumeFromBackground)
                {
                    // Skips the reload when the last recorded resume time is later than now
                    // shifted by ResumeAppCoolOffPeriodSeconds. The recorded time is only updated
                    // when a reload goes ahead.
                    if (_lastResumeTime > _timeNow.UtcNow.AddSeconds(ResumeAppCoolOffPeriodSeconds))
                    {
                        return;
                    }

                    _lastResumeTime = _timeNow.UtcNow;
                    L.Log(LogEntry.Debug(this,
                        LogData.Create(
                            "Refreshing History View data on resume from background")));
                    await ReloadResources(pullToRefresh: false);
                }
                else if (message.Result == AppLifecycleMessage.Status.PasswordCheckSuccess)
                {
                    L.Log(LogEntry.Debug(this, 
                        LogData.Create(
                            "Refreshing History View data on re-auth after paws-word check")));
                    await ReloadResources(pullToRefresh: false);
                }  
                else if (message.Result == AppLifecycleMessage.Status.DetectedCultureChange)
                {
                    L.Log(LogEntry.Debug(this, 
                        LogData.Create("Checking for user language and culture for changes")));
                    await UpdateDeviceDetails();
                    CheckForRemoteBreedUpdates();
                }
                else if (message.Result == AppLifecycleMessage.Status.AppOutOfDate)
                {
                    // Disposing drops all message subscriptions, so an out-of-date app stops
                    // reacting to further messages on this page.
                    Dispose();
                }
            }
            catch (Exception e)
            {
                L.Log(LogEntry.Debug(this,
                    LogData.Create("Problem reloading resources on App Resume or ReAuth on History Page, {0}", e.Message)));
            }
        }

        /// <summary>
        /// Runs two independent steps. The first saves the current culture to the local user only
        /// when it differs from the stored one. The second always sends the device settings to the
        /// server. A failure in either step is logged, not thrown.
        /// </summary>
        private async Task UpdateDeviceDetails()
        {
            // user's culture may have changed, save to user
            string cultureName = _cultureAccessor.GetCurrentCulture().Name;
            L.Log(LogEntry.Debug(this, LogData.Create("Current culture is " + cultureName)));
            ResultOrDefault<User> res = await _userFacade.GetFromLocal(_state.UserId);
            if (res.Success && res.Value.Culture != cultureName)
            {
                User user = res.Value;
                user.Culture = cultureName;
                ResultOrDefault<User> rem =  await _userFacade.StoreLocal(user);
                L.Log(LogEntry.Debug(this,
                    LogData.Create(
                        rem.Success
                            ? "Culture different on user object, saved " + cultureName + " to Local db"
                            : "There was an error saving the updated culture on a User to the Local db")));
            }
            
            // update device settings on server
            try
            {
                var deviceSettingsDto = _deviceSettingsService.GetDeviceSettings();
                Result<DeviceSettingsDto> deviceSettingsUpdateResult =
                    await _settingsApi.UpdateDeviceSettings(_state.UserId, deviceSettingsDto);
                if (deviceSettingsUpdateResult.Failed)
                {
                    L.Log(LogEntry.Debug(this,
                        LogData.Create($"Error saving device settings for user {_state.UserId}",
                            deviceSettingsUpdateResult.Data)));
                }
            }
            catch (Exception e)
            {
                L.Log(LogEntry.Error(this,
                    LogData.Create(e, $"Error saving device settings for user {_state.UserId}")));
            }
        }

        private async Task ReloadResources(bool pullToRefresh = false)
        {
            // The whole reload runs through _pageReloadLock. Upload state, banners and loading
            // state are refreshed even when the flag below then stops a second reload.
            await _pageReloadLock.TriggerIfNoneWaiting(async () =>
            {
                await PendingFetchUploadViewModel.CheckCurrentState();
                await UpdateViewForDogMonitor();
                TrySetLoadingState();

                // stop multiple reloads from starting
                if (_isReloadingResources) return;

                _isReloadingResources = true;
                
                try
                {
                    if (pullToRefresh)
                    {
                        // The pull-to-refresh indicator is set only for user-driven refreshes. The
                        // finally block clears it whether the reload succeeds or fails.
                        IsPullToRefreshing = pullToRefresh;
                        await _refreshDogService.Refresh(pullToRefresh);
                        // The cache is invalidated after the dog refresh, so the following load
                        // reads the history only after the cache has been cleared.
                        await _activityHistoryCache.Invalidate();
                    }
                    // Clears the paging marker so load-more does nothing until UpdateDogHistory
                    // sets a new window. When there is no dog or the device is offline, the marker
                    // stays cleared.
                    _timeToFetchDataTo = Maybe<Date>.Nothing;
                    await LoadActivityDays();
                }
                finally
                {
                    _isReloadingResources = false;
                    IsPullToRefreshing = false;
                }
            });
        }

        /// <summary>
        /// Reloads history only when the message reports success for the dog on screen. The cast
        /// with ?. makes a message without a dog compare as not matching, instead of throwing.
        /// </summary>
        private async Task HandleDogGoalChanged(DogGoalMessage message)
        {
            var maybeCurrentDog = _dog;
            try
            {
                if (maybeCurrentDog.HasValue
                    && ((AlviVelBaseModel) message.Dog)?.Id == maybeCurrentDog.Value.Id
                    && message.Result == DogGoalMessage.Status.Success)
                {
                    await _activityHistoryCache.Invalidate();
                    await UpdateDogHistory();
                }
            }
            catch (Exception e)
            {
                L.Log(LogEntry.Error(this,
                    LogData.Create(e, $"Error changing user goal after profile change on HistoryPage for Dog {maybeCurrentDog}")));
            }
        }

        /// <summary>
        /// An Activity result opens that dog's day page for today, unless a day view is already
        /// visible. It then selects the dog and switches to the activity tab. Offer and Connected
        /// results only select the dog, on the main thread. Every status, including others, ends
        /// with a history load.
        /// </summary>
        private async void HandleMonitorUpdateMessage(object sender, BluetoothMonitorResultMessage message)
        {
            if (message.Result == BluetoothMonitorResultMessage.Status.Activity)
            {
                if (!_state.DayViewIsVisible)
                {
                    // Today is taken in the dog's own time zone, so the day shown can differ from
                    // the device's date.
                    Device.BeginInvokeOnMainThread(async () => await ShowActivityDayUnderLock(_timeNow.LocalNow(
                        _timeZoneInfoGetter.GetTimeZoneInfoWtihDefaults(message.Dog)).Date, message.Dog.ToMaybe()));
                }

                _currentDogService.Change(new Id<Dog>(message.Dog.Id).ToMaybe());
                _messenger.Send(new RequestDogTabPageChangeMessage(DogTabs.Activity));
            }

            if (message.Result == BluetoothMonitorResultMessage.Status.Offer ||
                message.Result == BluetoothMonitorResultMessage.Status.Connected)
            {
                await _mainThreadInvoker.InvokeOnMainThreadAsync(() =>
                {
                    _currentDogService.Change(new Id<Dog>(message.Dog.Id).ToMaybe());
                });
            }
            await LoadActivityDays();
        }

        /// <summary>
        /// Public entry point for loading history. It requires a selected dog and a network
        /// connection, and turns an earlier Failed state back into Loading before fetching.
        /// </summary>
        public async Task LoadActivityDays()
        {
            if (!_dog.HasValue) return;

            if (!IsNetworkConnected)
            {
                CurrentLoadingState = Services.State.LoadingState.Failed;
                return;
            }

            if (CurrentLoadingState == Services.State.LoadingState.Failed)
            {
                CurrentLoadingState = Services.State.LoadingState.Loading;
            }

            await UpdateDogHistory();
        }
        
        /// <summary>
        /// Reads the cache for the window from two months ago to today, using the device's local
        /// date. For example, on 15 May it requests 15 March to 15 May and sets the paging marker
        /// to 15 March.
        /// </summary>
        private async Task UpdateDogHistory()
        {
            if (!_dog.HasValue) return;

            var now = TimeConvert.ToDate(DateTime.Now);
            var timeToFetchDataFrom = now.AddMonths(-2);
            _timeToFetchDataTo = timeToFetchDataFrom.ToMaybe();
            
            var dogsActivityHistoryResult =
                await _activityHistoryCache.Get(_dog.Value, timeToFetchDataFrom, now);

            if (dogsActivityHistoryResult.Failed) CurrentLoadingState = Services.State.LoadingState.Failed;

            else
            {
                // History is only replaced when the months differ, which avoids redrawing the list
                // when nothing has changed.
                if (!History.SequenceEqual(dogsActivityHistoryResult.Data.Value))
                {
                    // The reset is queued on the main thread, so CurrentLoadingState can become
                    // Complete before the list has actually changed.
                    _mainThreadInvoker.BeginInvokeOnMainThread(() =>
                    {
                        History.Reset(dogsActivityHistoryResult.Data.Value);
                    });
                }
                
                CurrentLoadingState = Services.State.LoadingState.Complete;
            }
        }

        /// <summary>
        /// A tapped row always opens with the page's current dog. Nothing happens if no dog is
        /// selected.
        /// </summary>
        private async Task ShowActivityDayUnderLockAndDeselectDay(ActivityDayDto activityDayDto)
        {
            if (!_dog.HasValue) return;

            await ShowActivityDayUnderLock(activityDayDto.Date, _dog);
        }

        private async Task ShowActivityDayUnderLock(Date date, Maybe<Dog> dog)
        {
            // Day pages are pushed through _pushDayLock, which lets a tap and a monitor message
            // both ask for a day without each calling ShowActivityDay directly.
            await _pushDayLock.ActIfNotBusy(() => ShowActivityDay(date, dog));
        }

        private async Task ShowActivityDay(Date date, Maybe<Dog> dog)
        {
            var maybeDog = dog;
            var maybeInitialDog = maybeDog;
            var maybeCurrent = _dog;
            // Returns while another push is in progress, or when neither the given dog nor the
            // current dog exists. Otherwise it falls back to the current dog when none is given.
            if (!_canNavigate || !maybeDog.HasValue && !maybeCurrent.HasValue) return;
            
            _canNavigate = false;

            if (!maybeInitialDog.HasValue) maybeDog = maybeCurrent;

            var dayPageModel = new DayPageModel(maybeDog.Value);
            
            // The day page model is initialised through the background task runner before the page
            // is created and pushed.
            await _backgroundTasks.StartInBackground(async () =>
            {
                await dayPageModel.Init(new Id<Dog>(maybeDog.Value.Id), date);
                await dayPageModel.UpdateSelectedDog(new Id<Dog>(maybeDog.Value.Id).ToMaybe());
            }, nameof(ShowActivityDay));

            var page = this.GetPageAsNewInstance<DayPageModel>(dayPageModel);
            await this.PushPageAsync(page);
            // Turns on the back button of the cached top section page, so the user can return from
            // the pushed day page.
            Application.Current.GetPageFromCache<DogsTopSectionPageModel>().GetPageModel<DogsTopSectionPageModel>()
                .IsBackButtonVisible = true;

            _canNavigate = true;
        }
        
        // Properties
        public ICommand SelectDayCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }
        
        public LoadingState CurrentLoadingState
        {
            get => GetField<LoadingState>();
            set => SetField(value);
        }
        
        public ICommand RetryCommand { get; }

        public IPendingFetchUploadViewModel PendingFetchUploadViewModel { get; }
        public ILocationActivityStatusViewModel LocationActivityStatusViewModel { get; }
        public IFetchBannerViewModel FetchBannerViewModel { get; }
        
        public ICommand FetchNowCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }
        
        public bool IsPullToRefreshing
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        private async void HandleInvalidCredentialsMessage(object sender, InvalidCredentialsMessage message)
        {
            // Shows the password check only while this tab is shown (see Show and Hide) and when
            // one has not already been pushed. A failed push is logged.
            if (!HasPasswordCheckPageBeenPushed() && _canShowPasswordCheckPage)
            {
                try
                {
                    await _modalService.Push<PasswordCheckNavigationPageModel>();
                }
                catch (Exception e)
                {
                    L.Log(LogLevel.Error, this, LogData.Create(e, "Failed to show password check"));
                }
            }
        }
        
        public override void Show()
        {
            base.Show();
            _canShowPasswordCheckPage = true;
        }

        public override void Hide()
        {
            base.Hide();
            _canShowPasswordCheckPage = false;
        }

        /// <summary>
        /// Removes the message subscriptions and the DogsFetched handler added in the constructor.
        /// The null checks let this run even if the messenger is not set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _messenger?.Unsubscribe<BluetoothMonitorResultMessage>(this);
            _messenger?.Unsubscribe<InvalidCredentialsMessage>(this);
            _messenger?.Unsubscribe<AppLifecycleMessage>(this);
            _messenger?.Unsubscribe<DogProfileMessage>(this);
            _messenger?.Unsubscribe<DogGoalMessage>(this);
            _messenger?.Unsubscribe<LowBatteryMessage>(this);
            _messenger?.Unsubscribe<ActivityMessage>(this);
            _dogFacade.DogsFetched -= OnDogFetched;
        }

        /// <summary>
        /// Ignores an empty selection and reselection of the same dog, and only clears the refresh
        /// indicator. For a new dog, _dog is replaced even when the lookup finds nothing, and loads
        /// then stop at their no-dog checks.
        /// </summary>
        private async Task HandleCurrentDogChanged(Maybe<Id<Dog>> maybeSelectedId)
        {
            if (!maybeSelectedId.HasValue || _dog.HasValue && maybeSelectedId.Value.AsGuid == _dog.Value.Id)
            {
                IsPullToRefreshing = false;
                return;
            }

            CurrentLoadingState = Services.State.LoadingState.Loading;

            // The previous dog's location banner is cleared before the new dog is looked up, so it
            // is never shown for the wrong dog.
            await UpdateLocationBanner(Maybe<LocationMonitor>.Nothing);
            
            var maybeSelectedDog = await GetDomainDog(maybeSelectedId.Value);
            _dog = maybeSelectedDog;
            
            if (!maybeSelectedDog.HasValue)
            {
                IsPullToRefreshing = false;
                return;
            }
            
            await UpdateViewForDogMonitor();
            await Task.Delay(200);
            
            // After the 200 ms pause, history is loaded only if the selection is still this dog. A
            // newer selection made during the pause skips this load.
            if (_currentDogService.Current.Equals(maybeSelectedId))
            {
                try
                {
                    L.Log(LogEntry.Debug(this,
                        LogData.Create("Load activity Days for " + maybeSelectedDog.Value.Name.Value)));
                    await LoadActivityDays();
                }
                catch (Exception e)
                {
                    L.Log(LogEntry.Error(this, LogData.Create(e, "Error HandleCurrentDogChanged on HistoryPage")));
                }
            }
        }

        private void CheckForRemoteBreedUpdates()
        {
            try
            {
                // The result of the breed fetch is not awaited or used here. Only exceptions
                // thrown synchronously by the call are caught.
                _breedFacade.Fetch(null);
            }
            catch (Exception ex)
            {
                L.Log(LogLevel.Error, this, ex);
            }
        }
        
        private async Task<Maybe<Dog>> GetDomainDog(Id<Dog> dogId)
        {
            return await _sdk.Domain.Get<Dog>(dogId.AsGuid);
        }
        
        // Private 

        private readonly IUserFacade _userFacade;
        private readonly IBreedFacade _breedFacade;
        private readonly ICultureAccessor _cultureAccessor;
        private readonly ICurrentChanger<Dog> _currentDogService;
        private readonly IValvoLiodk _sdk;
        private readonly IRefreshDogService _refreshDogService;
        private readonly ILogger _logger;
        private readonly BackgroundTasks _backgroundTasks;
        private readonly IFetchModalPusher _fetchModalPusher;
        private readonly IMainThreadInvoker _mainThreadInvoker;
        private readonly IActivityHistoryCache _activityHistoryCache;
        private readonly IDogMonitorService _dogMonitorService;
        private readonly ILocationSubscriber _locationSubscriber;
        private readonly IActivityClientApi _activityClientApi;
        private readonly ISettingsApi _settingsApi;
        private readonly IDeviceSettingsService _deviceSettingsService;
        /// <summary>
        /// Set for the body of a reload in ReloadResources, so a second reload that reaches the
        /// flag returns early.
        /// </summary>
        private bool _isReloadingResources;
        /// <summary>
        /// Cleared while a day page is being pushed in ShowActivityDay, so a second push does not
        /// start meanwhile.
        /// </summary>
        private bool _canNavigate = true;
        /// <summary>
        /// True between Show and Hide. Invalid-credential messages open the password check only in
        /// that window.
        /// </summary>
        private bool _canShowPasswordCheckPage;
        private Maybe<Dog> _dog;
        private readonly ActionLock _pageReloadLock = new ActionLock();
        private readonly BypassLock _pushDayLock = new BypassLock();
        /// <summary>
        /// Start date of the oldest loaded window. It is Nothing before the first load and after
        /// ReloadResources clears it. Load-more needs a value to run.
        /// </summary>
        private Maybe<Date> _timeToFetchDataTo = Maybe<Date>.Nothing;
        
        public IPullToRefreshStrategy PullToRefreshStrategy { get; }
        public ICommand LoadMoreItemsCommand { get; }
        public bool IsRefreshing
        {
            get => GetField<bool>();
            set => SetField(value);
        }
        public bool IsLoadingMoreData
        {
            get => GetField<bool>();
            set => SetField(value);
        }
        public FastObservableCollection<ActivityMonthDto> History { get; }
        /// <summary>
        /// Called for live location updates once UpdateViewForDogMonitor has subscribed. It
        /// refreshes the banner and reloads the history past the cache, but only while a dog is
        /// selected.
        /// </summary>
        public async Task OnLiveMonitorUpdate(LiveMonitorUpdate liveMonitorUpdate)
        {
            await _dog.DoAsync(async dog =>
            {
                await UpdateLocationBanner(liveMonitorUpdate.LocationMonitor.ToMaybe());
                await _activityHistoryCache.Invalidate();
                await UpdateDogHistory();
            });
        }
    }
}
