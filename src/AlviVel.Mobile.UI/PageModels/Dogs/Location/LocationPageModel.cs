/*
 * Drives a dog's location tab: it loads the current dog, fetches its monitor fresh, turns the
 * monitor into display properties, keeps a live-update subscription and a one-second ticker
 * running, and opens modal flows from commands. Appearing, returning to the foreground, a dog
 * change, pull-to-refresh, a purchase and "try again" all lead to TryLoadPage, which goes through
 * LoadMonitorInformation and GetDogsMonitorState to UpdateMonitor. Pushed updates arrive through
 * OnLiveMonitorUpdate and reach UpdateMonitor without a fetch. _currentDogMaybe,
 * _attachedLocationMonitorMaybe and _forceRefreshOnNavigate are shared by these paths. Most
 * commands read _currentDogMaybe.Value, so they expect a dog to have been loaded first.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Async;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Location;
using AlviVel.Common.Monitors;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Maybe;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog;
using AlviVel.Mobile.UI.PageModels.Dogs.Location.Walks;
using AlviVel.Mobile.UI.Services.Location.PairLauncher;
using AlviVel.Mobile.UI.Services.Location.TimeLanguage;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Mobile.UI.Services.UI.PullToRefresh;
using AlviVel.Mobile.UI.ViewModels;
using AlviVel.Mobile.UI.ViewModels.Location.Walks;
using AlviVel.Mobile.UI.ViewModels.Location.Walks.Models;
using AlviVel.Mobile.Utilities.Utilities.Interval;
using AlviVel.Sdk;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Location
{
    using AlviVel.Mobile.Connections.API.Location.SignalR;
    using AlviVel.Mobile.Connections.API.Location.SignalR.Observer;
    using LocationAppResponses = AlviVel.Location.AppService.DataTransfer.Dtos;

    /// <summary>
    /// Acts as the live-update observer passed to the subscriber, so the subscriber calls back into
    /// OnLiveMonitorUpdate while subscribed.
    /// </summary>
    public class LocationPageModel : AlviVelPageModel, IPullToRefreshPageModel, IPerformantTabChild, IAlviVelGpsObserver.LiveUpdate
    {
        private readonly IDogMonitorService _dogMonitorService;
        private readonly IConnectivity _connectivity;
        private readonly ICurrentChanger<Dog> _currentDogService;
        private readonly IValvoLiodk _valvoLiodk;
        private readonly ILocationTabTimeLanguage _locationTabTimeLanguage;
        private readonly ITimeNow _timeNow;
        private readonly IActionOnInterval _locationTabTicker;
        private readonly ILocationSubscriber _subscriber;
        private readonly IMessenger _messenger;
        private readonly ITimeZoneNameConverter _timeZoneNameConverter;
        private readonly BackgroundTasks _backgroundTasks;

        private ILocationPairingLauncher _locationPairingLauncher;

        /// <summary>
        /// Holds the dog whose data is shown; TryLoadPage replaces it with a fresh lookup of the
        /// current dog on every load.
        /// </summary>
        private Maybe<Dog> _currentDogMaybe = Maybe<Dog>.Nothing;
        /// <summary>
        /// Set to Nothing when the dog has no location monitor, so HandleTick then does nothing.
        /// </summary>
        private Maybe<LocationMonitor> _attachedLocationMonitorMaybe = Maybe<LocationMonitor>.Nothing;
        private CancellationTokenSource _dogChangedCancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// When true, appearing reloads and disappearing stops listening; OpenWalk and the walk
        /// back-navigation message set it so that a visit to walk detail does not stop listening or
        /// reload everything, and OnAppearing sets it back to true.
        /// </summary>
        private bool _forceRefreshOnNavigate = true;

        public LocationPageModel(
            IDogMonitorService dogMonitorService,
            IConnectivity connectivity,
            IModalService modalService,
            ICurrentChanger<Dog> currentDogService,
            IValvoLiodk valvoLiodk,
            IPendingFetchUploadViewModel pendingFetchUploadViewModel,
            IWalksPanelViewModel walksPanelViewModel,
            IPullToRefreshStrategy pullToRefreshStrategy,
            ILocationTabTimeLanguage locationTabTimeLanguage,
            ITimeNow timeNow,
            IActionOnInterval locationTabTicker,
            ILocationSubscriber subscriber,
            IMessenger messenger,
            ILocationPairingLauncher locationPairingLauncher,
            ITimeZoneNameConverter timeZoneNameConverter
        )
        {
            _dogMonitorService = dogMonitorService;
            _connectivity = connectivity;
            _currentDogService = currentDogService;
            _valvoLiodk = valvoLiodk;
            _locationTabTimeLanguage = locationTabTimeLanguage;
            _timeNow = timeNow;
            _locationTabTicker = locationTabTicker;
            _subscriber = subscriber;
            _messenger = messenger;
            _locationPairingLauncher = locationPairingLauncher;
            _timeZoneNameConverter = timeZoneNameConverter;

            WalksPanelViewModel = walksPanelViewModel;
            // OpenWalk runs the walk page initialisation through this.
            _backgroundTasks = new BackgroundTasks(L);

            PullToRefreshStrategy = pullToRefreshStrategy;
            // Shows the loading state before reloading, so a failed page switches to the spinner
            // at once.
            TryAgainCommand = new BaseCommand(async (arg) =>
            {
                CurrentLoadingState = LoadingState.Loading;
                await TryLoadPage();
            });

            // These subscriptions, together with the dog-change registration below, are the entry
            // points that reload the page from outside the view.
            _messenger.Subscribe<AppLifecycleMessage>(this, HandleApplicationLifecycleMessage);
            _messenger.Subscribe<WalkNavigationMessage>(this, HandleBackNavigationFromWalkDetail);
            _messenger.Subscribe<PurchaseCompleteMessage>(this, HandlePurchaseComplete);
            _currentDogService.Register(this, HandleCurrentDogChanged);

            // Registers this page model with the pending upload view model for pull-to-refresh.
            PendingFetchUploadViewModel = pendingFetchUploadViewModel.WithRegistration(MaybeConversions.ToMaybe<IPullToRefreshPageModel>(this));

            PullToRefreshCommand = new BaseCommand(_ => ExecutePullToRefreshCommand());
            // Enabled when IsCharging is null or false; the IsCharging setter re-raises
            // CanExecuteChanged for this command and StartWalkCommand.
            FindMyDogNowCommand = new BaseCommand(async obj =>
            {
                await modalService.Push<FindMyDogPageModel>(pm => pm.Init(_currentDogMaybe.Value));
            }, () => IsCharging != true);
            StartWalkCommand = new BaseCommand(async obj =>
            {
                // While the GPS is turning on for a walk, a second tap opens the find page instead
                // of starting another walk.
                if (IsStartingWalk)
                {
                    await modalService.Push<FindMyDogPageModel>(pm => pm.Init(_currentDogMaybe.Value));
                }
                else
                {
                    // Clears both cached page types so the push does not reuse pages left over
                    // from an earlier walk start, then builds a new start-walk page model for the
                    // current dog and hands it to GetPageFromCache before pushing the navigation
                    // page.
                    PageModelExtensions.RemovePageTypeFromCache<StartWalkNavigationPageModel>(this);
                    PageModelExtensions.RemovePageTypeFromCache<StartWalkPageModel>(this);

                    var startWalkPageModel = StaticServiceProvider.GetRequiredService<StartWalkPageModel>();
                    startWalkPageModel.Init(_currentDogMaybe.Value);

                    this.GetPageFromCache<StartWalkPageModel>(startWalkPageModel);

                    await modalService.Push<StartWalkNavigationPageModel>();
                }
            }, () => IsCharging != true);
            StopWalkCommand = new BaseCommand(async t =>
            {
                await modalService.Push<EndWalkPageModel>(pm => pm.Init(_currentDogMaybe.Value.Id, true));
            });
            SnoozeAlviVelCommand = new BaseCommand(async t =>
            {
                await modalService.Push<TurnOffLiveTrackingPageModel>(pm => pm.Init(_currentDogMaybe.Value.Id));
            });
            HowDoesThisWorkCommand = new BaseCommand(async t =>
            {
                await modalService.Push<Explanatory.HowItWorksPageModel>();
            });
            HelpFixThisCommand = new BaseCommand(async t =>
            {
                await modalService.Push<Explanatory.LostContactPageModel>();
            });

            ShowActivationIncompleteCommand = new BaseCommand(async t =>
            {
                await modalService.Push<Explanatory.ActivationIncompletePageModel>();
            });

            BuyNowCommand = new BaseCommand(async t =>
            {
                await _openUrlService.GpsAlviVelPurchaseLink();
            });

            // Both commands use methods below, because those methods also change state besides
            // pushing a page.
            ActivateMonitorCommand = new BaseCommand(OpenLocationMonitorAttachFlow);
            OpenWalkCommand = new BaseCommand(OpenWalk);

            CurrentLoadingState = LoadingState.Loading;
        }

        /// <summary>
        /// A completed purchase can change what the tab shows, so the whole page reloads.
        /// </summary>
        private async void HandlePurchaseComplete(object sender, PurchaseCompleteMessage purchaseCompleted)
        {
            CurrentLoadingState = LoadingState.Loading;
            await TryLoadPage();
        }

        private async void HandleBackNavigationFromWalkDetail(object sender, WalkNavigationMessage message)
        {
            // The message decides whether the next OnAppearing reloads everything; either way the
            // monitor is fetched again here, but walks are not reloaded.
            _forceRefreshOnNavigate = message.TriggerReload;

            if (message.TriggerReload)
            {
                CurrentLoadingState = LoadingState.Loading;
            }

            await _currentDogMaybe.Do(async dog =>
            {
                await LoadMonitorInformation(dog, false);
            });
        }

        /// <summary>
        /// Ignores any argument that is not a walk list item.
        /// </summary>
        private async Task OpenWalk(object arg)
        {
            if (arg is WalkListItemModel walkListItem)
            {
                // Keeps the tab subscribed while walk detail is on top: OnDisappearing skips
                // StopListening when this flag is false.
                _forceRefreshOnNavigate = false;
                walkListItem.Loading = true;

                // A new walk page instance is created each time, so it holds no state from an
                // earlier walk.
                var walkPage = this.GetPageAsNewInstance<PageModels.Dogs.Location.Walks.WalkPageModel>();
                var walkPageModel = walkPage.GetPageModel<PageModels.Dogs.Location.Walks.WalkPageModel>();

                await _backgroundTasks.StartInBackground(async () =>
                {
                    await walkPageModel.Initialise(_currentDogMaybe.Value, walkListItem.StartedAt);
                }, nameof(OpenWalk));

                await this.PushPageAsync(walkPage);

                // Clears the item's spinner once the push has been awaited.
                walkListItem.Loading = false;
            }
        }

        /// <summary>
        /// OpeningAttachFlow is true only while the monitor is fetched and the launcher is awaited;
        /// if the fetch fails, no flow is launched and the flag is reset.
        /// </summary>
        private async Task OpenLocationMonitorAttachFlow(object arg)
        {
            OpeningAttachFlow = true;

            var dog = _currentDogMaybe.Value;
            var dogsMonitorResult = await _dogMonitorService.GetMonitorFresh(dog.Id);

            if (dogsMonitorResult.Succeeded)
            {
                // Tells the launcher whether the dog already has some monitor, which the fresh
                // fetch returns as Something.
                var dogAlreadyHasMonitor = dogsMonitorResult.Data.Value.IsSomething();

                await _locationPairingLauncher.Launch(this, dog, dogAlreadyHasMonitor, true);
                IsBusy = true;
            }

            OpeningAttachFlow = false;
        }

        private async Task ExecutePullToRefreshCommand()
        {
            // Clears the monitor cache before reloading, and hides the pull spinner at once
            // instead of holding it for the whole load.
            await _dogMonitorService.InvalidateCache();
            IsPullToRefreshing = false;

            await TryLoadPage();
        }

        /// <summary>
        /// Stops the ticker and the old dog's subscription before anything else, so updates for the
        /// previous dog cannot reach this page once the switch begins.
        /// </summary>
        private async Task HandleCurrentDogChanged(Maybe<Id<Dog>> currentDogId)
        {
            _dogChangedCancellationTokenSource?.Cancel();
            _locationTabTicker.Stop();
            await _subscriber.Unsubscribe(this);

            CurrentLoadingState = LoadingState.Loading;

            await currentDogId.Do(async dogId =>
            {
                var newLocalDog = await _valvoLiodk.Domain.Get<Dog>(dogId.AsGuid);

                // If the new dog is not found locally, the previous dog stays in _currentDogMaybe;
                // TryLoadPage then looks the current dog up again and overwrites it.
                if (newLocalDog.HasValue)
                {
                    _currentDogMaybe = newLocalDog;
                }
            });

            await TryLoadPage();
        }

        #region LiveUpdate

        /// <summary>
        /// Called by the subscriber with pushed monitor data; it only updates display properties
        /// and fetches nothing.
        /// </summary>
        public Task OnLiveMonitorUpdate(LocationAppResponses.LiveMonitorUpdate liveMonitorUpdate)
        {
            UpdateMonitor(liveMonitorUpdate.LocationMonitor);

            return Task.CompletedTask;
        }

        #endregion LiveUpdate

        /// <summary>
        /// Reloads only when the flag allows it, then sets the flag back to true so the next normal
        /// appearance reloads again.
        /// </summary>
        public override async void OnAppearing()
        {
            if (_forceRefreshOnNavigate)
            {
                await StartListening();
            }

            _forceRefreshOnNavigate = true;
            base.OnAppearing();
        }

        private async void HandleApplicationLifecycleMessage(object sender, AppLifecycleMessage message)
        {
            switch (message.Result)
            {
                case AppLifecycleMessage.Status.BackgroundToForeground:
                    // Restarts only when the location tab is the current dog tab, so a hidden tab
                    // does not subscribe or start its ticker.
                    if (AlviVelApplication.CurrentTabTrackingService.CurrentDogTab == Models.DogTabs.Location)
                    {
                        await StartListening();
                    }

                    break;

                case AppLifecycleMessage.Status.ForegroundToBackground:
                    StopListening();

                    break;
            }
        }

        /// <summary>
        /// Loads the page first, then checks the pending upload state.
        /// </summary>
        private async Task StartListening()
        {
            await TryLoadPage();
            await PendingFetchUploadViewModel.CheckCurrentState();
        }

        /// <summary>
        /// Stops listening only when the flag is true; OpenWalk sets it false so a walk detail page
        /// keeps this tab subscribed.
        /// </summary>
        public override void OnDisappearing()
        {
            if (_forceRefreshOnNavigate)
            {
                StopListening();
            }

            base.OnDisappearing();
        }

        private void StopListening()
        {
            // Sets loading so the tab shows a spinner, not stale data, until the next load
            // finishes.
            CurrentLoadingState = LoadingState.Loading;
            _locationTabTicker.Stop();
            _subscriber.Unsubscribe(this);
        }

        private async Task<Maybe<Dog>> GetDog(Maybe<Id<Dog>> dogId)
        {
            // Returns Nothing when there is no id, without calling the domain store.
            return dogId.HasValue ? await _valvoLiodk.Domain.Get<Dog>(dogId.Value.AsGuid) : Maybe<Dog>.Nothing;
        }

        public async Task TryLoadPage()
        {
            // Replaces the token source that HandleCurrentDogChanged cancels.
            _dogChangedCancellationTokenSource = new CancellationTokenSource();

            // Offline phones fail right away with PhoneOffline, before any dog or monitor lookup.
            if (!_connectivity.IsConnected)
            {
                CurrentLoadingState = LoadingState.Failed;
                FailureReason = LoadingFailureReason.PhoneOffline;
                return;
            }

            // When there is no current dog id, nothing runs and CurrentLoadingState keeps its
            // previous value.
            await _currentDogService.Current.Do(async currentDogId =>
            {
                _currentDogMaybe = await GetDog(currentDogId.ToMaybe());

                await _currentDogMaybe.SelectOrElse(async currentDog =>
                {
                    DogName = currentDog.Name;

                    // True from LoadMonitorInformation means a failure state has already been set,
                    // so Complete must not overwrite it.
                    if (await LoadMonitorInformation(currentDog, true))
                        return;
                    CurrentLoadingState = LoadingState.Complete;
                }, () =>
                {
                    CurrentLoadingState = LoadingState.Failed;
                    FailureReason = LoadingFailureReason.ServerUnreachable;
                    return Task.CompletedTask;
                });
            });
        }

        /// <summary>
        /// Returns true on failure after setting Failed and ServerUnreachable, and false once the
        /// monitor state has been applied; callers use true to stop further processing.
        /// </summary>
        private async Task<bool> LoadMonitorInformation(Dog currentDog, bool reloadWalks)
        {
            var resultOfMaybeDogMonitor = await _dogMonitorService.GetMonitorFresh(currentDog.Id);

            if (resultOfMaybeDogMonitor.Failed)
            {
                FailureReason = LoadingFailureReason.ServerUnreachable;
                CurrentLoadingState = LoadingState.Failed;
                return true;
            }

            await GetDogsMonitorState(currentDog, resultOfMaybeDogMonitor.Data.Value, reloadWalks);
            return false;
        }

        /// <summary>
        /// Applies a freshly fetched monitor: with no location monitor it shows NoGPSDevice and
        /// loads walks only; otherwise it updates properties, starts the ticker and subscribes,
        /// running the walks load and the subscription side by side.
        /// </summary>
        private async Task GetDogsMonitorState(
            Dog dog,
            Maybe<DogMonitor> dogMonitorMaybe,
            bool reloadWalks
        )
        {
            // Drops any subscription from an earlier load before deciding whether to subscribe
            // again, so each call starts unsubscribed.
            await _subscriber.Unsubscribe(this);
            var timeZoneInfo = TimeZoneInfoOrFallback(dog);

            // Covers both a dog with no monitor and a monitor of another type; walks are loaded
            // here even when reloadWalks is false.
            if (dogMonitorMaybe.IsNothing() || !(dogMonitorMaybe.Value.Monitor is LocationMonitor))
            {
                _attachedLocationMonitorMaybe = Maybe<LocationMonitor>.Nothing;
                DisplayState = LocationDisplayState.NoGPSDevice;

                await WalksPanelViewModel.LoadWalksPanel(dog.Id, timeZoneInfo, dogMonitorMaybe);

                return;
            }

            var parallelTasks = new List<Task>();

            // The walk back-navigation path passes false, so only the monitor part is refreshed.
            if (reloadWalks)
            {
                var walksLoadingTask = WalksPanelViewModel.LoadWalksPanel(dog.Id, timeZoneInfo, dogMonitorMaybe);
                parallelTasks.Add(walksLoadingTask);
            }

            if (dogMonitorMaybe.Value.Monitor is LocationMonitor locationMonitor)
            {
                UpdateMonitor(locationMonitor);

                // Starts the one-second ticker only when it is not already running, so repeated
                // loads do not start it twice.
                if (_locationTabTicker.IsRunning == false)
                {
                    _locationTabTicker.Begin(HandleTick, TimeSpan.FromSeconds(1));
                }

                // With contact timings the subscription gets the next expected message time and
                // whether contact is lost; a monitor that has never made contact uses the plain
                // subscribe.
                parallelTasks.Add(locationMonitor.ContactTimings.IsSomething()
                    ? _subscriber.SubscribeWithForcedRetry(dog.Id, this, locationMonitor.ContactTimings.Value.NextMessageExpectedAt, locationMonitor.LostContactInfo.IsSomething())
                    : _subscriber.Subscribe(dog.Id, this));
            }

            // Waits for the walks load and the subscription together; with reloadWalks false, only
            // the subscription is awaited.
            await Task.WhenAll(parallelTasks);
        }

        private TimeZoneInfo TimeZoneInfoOrFallback(Dog dog)
        {
            // Uses the dog's configured time zone, or the device's local zone if the settings
            // yield none.
            return dog.Settings.TimeZoneInfo(_timeZoneNameConverter).OrElse(TimeZoneInfo.Local);
        }

        /// <summary>
        /// Runs every second while the ticker is on, refreshing only the relative last-contact
        /// text.
        /// </summary>
        private void HandleTick() => _attachedLocationMonitorMaybe.Do(UpdateTimeBasedProperties);

        private void UpdateMonitor(LocationMonitor locationMonitor)
        {
            // Replaces the attached monitor so later ticks use this data.
            _attachedLocationMonitorMaybe = locationMonitor.ToMaybe();

            _attachedLocationMonitorMaybe.Do(attachedLocationMonitor =>
            {
                // With no battery info, IsCharging and BatteryLevelFraction keep their earlier
                // values.
                attachedLocationMonitor.BatteryInfo.Do(batteryInfo =>
                {
                    IsCharging = batteryInfo.IsCharging;
                    BatteryLevelFraction = batteryInfo.BatteryLevelFraction;
                });

                SignalStrength = attachedLocationMonitor.SignalStrength;

                // Without contact timings the monitor has never reported, so only NeverContacted
                // is set and the other live flags keep their values.
                if (attachedLocationMonitor.ContactTimings.IsSomething())
                {
                    IsLiveTracking = attachedLocationMonitor.GpsSynchronisationState == GpsSynchronisationState.Located;
                    // Lost contact wins over everything else; next, Located with IsCharging
                    // exactly false gives LiveTracking. For example, Located while charging, or
                    // with IsCharging still null, gives RecentContact.
                    DisplayState = attachedLocationMonitor.LostContactInfo.HasValue
                        ? LocationDisplayState.LostContact
                        : (IsLiveTracking && IsCharging == false)
                            ? LocationDisplayState.LiveTracking
                            : LocationDisplayState.RecentContact;

                    // Both TurningOn and WaitingForFix count as turning on; IsStartingWalk narrows
                    // that to the OnWalk reason, which StartWalkCommand checks.
                    IsTurningOn = attachedLocationMonitor.GpsSynchronisationState == GpsSynchronisationState.TurningOn ||
                                attachedLocationMonitor.GpsSynchronisationState == GpsSynchronisationState.WaitingForFix;
                    IsStartingWalk = IsTurningOn && attachedLocationMonitor.LiveTrackingReason == LiveTrackingReason.OnWalk;

                    LiveTrackingReason = attachedLocationMonitor.LiveTrackingReason;
                    // A walk or find counts as in progress only once the monitor is Located, not
                    // while it is still turning on.
                    WalkInProgress = IsLiveTracking && LiveTrackingReason == LiveTrackingReason.OnWalk;
                    FindInProgress = IsLiveTracking && LiveTrackingReason == LiveTrackingReason.FindMyDog;

                    UpdateTimeBasedProperties(attachedLocationMonitor);
                }
                else
                {
                    DisplayState = LocationDisplayState.NeverContacted;
                }
            });
        }

        /// <summary>
        /// Does nothing when the monitor has no contact timings.
        /// </summary>
        private void UpdateTimeBasedProperties(LocationMonitor attachedLocationMonitor)
        {
            attachedLocationMonitor.ContactTimings.Do(contactTimings =>
            {
                // Lost contact gets an approximate phrase, recent contact a precise one; both
                // compare the last received message with the current UTC time, so the text changes
                // as the ticker runs.
                LastContactMessage = attachedLocationMonitor.LostContactInfo.HasValue ?
                    _locationTabTimeLanguage.GetApproximateTimeForLostContact(contactTimings.LastMessageReceivedAt, _timeNow.UtcNow) :
                    _locationTabTimeLanguage.GetPreciseTimeForRecentContact(contactTimings.LastMessageReceivedAt, _timeNow.UtcNow);
            });
        }

        #region PageModel properties

        /// <summary>
        /// Changing this re-evaluates whether find and start walk can run, since both are disabled
        /// while charging.
        /// </summary>
        public bool? IsCharging
        {
            get => GetField<bool>();
            set
            {
                SetField(value);

                FindMyDogNowCommand.RaiseCanExecuteChanged();
                StartWalkCommand.RaiseCanExecuteChanged();
            }
        }

        public double? BatteryLevelFraction { get => GetField<double>(); set => SetField(value); }
        public bool OpeningAttachFlow { get => GetField<bool>(); set => SetField(value); }

        public SignalStrength SignalStrength { get => GetField<SignalStrength>(); set => SetField(value); }
        public bool IsPullToRefreshing { get => GetField<bool>(); set => SetField(value); }
        public LocationDisplayState DisplayState { get => GetField<LocationDisplayState>(); set => SetField(value); }
        public LoadingFailureReason FailureReason { get => GetField<LoadingFailureReason>(); set => SetField(value); }
        public LoadingState CurrentLoadingState { get => GetField<LoadingState>(); set => SetField(value); }
        public string LastContactMessage { get => GetField<string>(); set => SetField(value); }

        public string DogName { get => GetField<string>(); set => SetField(value); }

        public bool IsTurningOn { get => GetField<bool>(); set => SetField(value); }
        public bool IsStartingWalk { get => GetField<bool>(); set => SetField(value); }
        public bool WalkInProgress { get => GetField<bool>(); set => SetField(value); }
        public bool FindInProgress { get => GetField<bool>(); set => SetField(value); }
        public bool IsLiveTracking { get => GetField<bool>(); set => SetField(value); }
        public LiveTrackingReason LiveTrackingReason { get => GetField<LiveTrackingReason>(); set => SetField(value); }

        #endregion PageModel properties

        #region Commands

        public ICommand TryAgainCommand { get; }
        public ICommand PullToRefreshCommand { get; }

        /// <summary>
        /// Registered with this page model for pull-to-refresh when it is constructed.
        /// </summary>
        public IPendingFetchUploadViewModel PendingFetchUploadViewModel { get; }
        /// <summary>
        /// Loaded through GetDogsMonitorState with the dog's id, resolved time zone and fetched
        /// monitor.
        /// </summary>
        public IWalksPanelViewModel WalksPanelViewModel { get; }
        public IPullToRefreshStrategy PullToRefreshStrategy { get; }

        public IBaseCommand FindMyDogNowCommand { get; }
        public IBaseCommand HowDoesThisWorkCommand { get; }
        public IBaseCommand ShowActivationIncompleteCommand { get; }
        public IBaseCommand BuyNowCommand { get; }
        public IBaseCommand HelpFixThisCommand { get; }

        public IBaseCommand ActivateMonitorCommand { get; }
        public IBaseCommand SnoozeAlviVelCommand { get; }
        public IBaseCommand StartWalkCommand { get; }
        public ICommand StopWalkCommand { get; }
        public ICommand OpenWalkCommand { get; }

        #endregion Commands
    }
}
