/*
 * Runs a dog's weight-history page. It tracks the selected dog, loads that dog's weight series,
 * and derives the values the page shows: an out-of-date flag, weeks until ideal weight, chart
 * scale values and a swim-lane width. Changes arrive through the current-dog service callback,
 * messenger messages (app lifecycle, profile edits, occurrence deletions, ideal-weight modal
 * results), the facade's DogsFetched event and per-dog weight-update subscriptions from
 * _valvoLiodk. Most of these paths update _maybeCurrentDog and then call GetWeightForSelectedDog,
 * which ends by setting the loading state from network connectivity. Command-driven reloads pass
 * through an ActionLock and a flag around the refresh service.
 */
using AlviVel.Common;
using AlviVel.Common.Algorithms;
using AlviVel.Common.Collections;
using AlviVel.Common.Identification;
using AlviVel.Common.Locking;
using AlviVel.Common.Logging;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Interfaces.Facades;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Extensions;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.PageModels.Dogs.Weight.IdealWeight;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.UI.Services.Refresh;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Mobile.UI.Services.UI.Alerts;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Mobile.UI.Services.UI.PullToRefresh;
using AlviVel.Mobile.UI.ViewModels;
using AlviVel.Mobile.UI.ViewModels.ProfilePage;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels;
using AlviVel.Maybe;
using AlviVel.Sdk;
using AlviVel.Sdk.Configuration;
using AlviVel.Sdk.Subscriptions;
using AlviVel.Common.Shared.Monad;
using AlviVel.Xamvvm.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.Models;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Mobile.Connections.API.Award;
using AlviVel.Mobile.DataAccess.Helpers;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using AlviVel.Mobile.Utilities.Utilities;

#pragma warning disable 67

namespace AlviVel.Mobile.UI.PageModels.Dogs.Weight
{
    /// <summary>
    /// Acts as a tab child and as a pull-to-refresh target. The constructor registers this instance
    /// with the pending fetch/upload view model under the IPullToRefreshPageModel interface.
    /// </summary>
    public class WeightHistoryPageModel : WeightBasePageModel, IPerformantTabChild, IPullToRefreshPageModel
    {
        private readonly IDogFacade _dogFacade;
        private readonly IRefreshDogService _refreshDogService;
        private readonly IProfileComponentService _profileComponentService;
        private readonly ILogger _logger;
        private readonly IAwardClientApi _awardClientApi;
        private readonly IApplicationState _applicationState;
        private readonly LifeStageCalculator _lifeStageCalculator;
        private readonly IMainThreadInvoker _mainThreadInvoker;

        /// <summary>
        /// Holds the selected dog, and HasDogSelected reports whether it has a value. Several
        /// handlers copy it into a local before awaiting, so the value they test is the value they
        /// use after the await.
        /// </summary>
        private Maybe<Common.Domain.Dog> _maybeCurrentDog;
     
        /// <summary>
        /// Holds the last width SwimLaneWidth computed. The getter returns it unchanged when its
        /// inputs can't produce a new width.
        /// </summary>
        private int _swimLaneWidth;
        private readonly ActionLock _pageReloadLock = new ActionLock();

        /// <summary>
        /// Set for the duration of a refresh inside ReloadResources, so a second entry returns
        /// without starting another refresh.
        /// </summary>
        private bool _isReloadingResources;

        public WeightHistoryPageModel(
            IApplicationState state,
            ITimeNow timeNow,
            ITimeZoneProvider timeZoneProvider,
            IPlatformTimeZone platformTimeZone,
            IMessenger messenger,
            IDogFacade dogFacade,
            IAlviVelDatabase alviVelDatabase,
            IValvoLiodk valvoLiodk,
            IConnectivity connectivity,
            ILogger logger,
            IAlertDialogs alertDialogs,
            IMap mapper,
            ICurrentChanger<Common.Domain.Dog> currentDogService,
            IRefreshDogService refreshDogService,
            INavigationStateHelper navigationStateHelper,
            IModalService modalService,
            IOpenUrlService openUrlService,
            IPendingFetchUploadViewModel pendingFetchUploadViewModel,
            IPullToRefreshStrategy pullToRefreshStrategy,
            IProfileComponentService profileComponentService,
            IApplicationState applicationState,
            LifeStageCalculator lifeStageCalculator,
            IAwardClientApi awardClientApi,
            IDevicePlatformService devicePlatformService,
            IMainThreadInvoker mainThreadInvoker)
            : base(state, timeNow, timeZoneProvider, platformTimeZone, messenger, alviVelDatabase, valvoLiodk, connectivity, logger, alertDialogs, mapper, currentDogService, navigationStateHelper, modalService, openUrlService, devicePlatformService, mainThreadInvoker)
        {
            _timeNow = timeNow;
            _timeZoneProvider = timeZoneProvider;
            _messenger = messenger;
            _dogFacade = dogFacade;
            _logger = logger;
            _refreshDogService = refreshDogService;
            _profileComponentService = profileComponentService;
            _applicationState = applicationState;
            _lifeStageCalculator = lifeStageCalculator;
            _awardClientApi = awardClientApi;
            _mainThreadInvoker = mainThreadInvoker;
            _maybeCurrentDog = Maybe<Common.Domain.Dog>.Nothing;

            PullToRefreshStrategy = pullToRefreshStrategy;

            // Both weight commands ignore their parameter, and each does nothing when no dog is
            // selected.
            ShowWeightSelectorModalCommand = new BaseCommand(f => SelectWeight());
            ShowSetIdealWeightModalCommand = new BaseCommand(f => SetIdealWeight());
            // Passes true to mark the refresh as pull-to-refresh. RetryCommand below uses the
            // default false.
            RefreshDogWeightsCommand = new BaseCommand(f => ReloadResources(true));
            RetryCommand = new BaseCommand(_ => ReloadResources());

            // Subscriptions are keyed on this instance, which is how the later Unsubscribe calls
            // find them. The async lambdas await the handlers, and only the occurrence-deleted
            // handler receives the sender.
            _messenger.Subscribe<AppLifecycleMessage>(this, async (s, m) => await HandleAppLifecycleMessage(m));
            _messenger.Subscribe<DogProfileMessage>(this, async (s, m) => await HandleDogProfileMessage(m));
            _messenger.Subscribe<OccurrenceDeletedMessage>(this, async (s, m) => await HandleOccurrenceDeleteMessage(s, m));
            _currentDogService.Register(this, HandleCurrentDogChanged);

            _dogFacade.DogsFetched += OnDogsFetched;
            PendingFetchUploadViewModel = pendingFetchUploadViewModel.WithRegistration(this.ToMaybe<IPullToRefreshPageModel>());
        }

        /// <summary>
        /// Sets the loading state from connectivity before checking pending fetches and uploads, so
        /// the page shows Complete or Failed straight away.
        /// </summary>
        public override async void OnAppearing()
        {
            base.OnAppearing();
            TrySetLoadingState();
            await PendingFetchUploadViewModel.CheckCurrentState();
        }

        /// <summary>
        /// Runs on every facade fetch. It re-reads the full dog list, replaces the selected dog if
        /// it still exists, and reloads weights only when that dog's weight unit or weight changed.
        /// Example: a switch from kilograms to pounds triggers a reload, while an unchanged unit
        /// and weight only refresh the bound properties. Afterwards it removes this instance from
        /// DataSync and subscribes to weight updates for every fetched dog, even when no dog is
        /// selected.
        /// </summary>
        private async void OnDogsFetched(object sender, DogsFetchedEventArgs e)
        {
            var localDog = _maybeCurrentDog;
            // The Result's Data is read only after Succeeded is checked; a failed fetch leaves
            // the page and its subscriptions as they were.
            Result<List<Common.Domain.Dog>> dogsResult = await _valvoLiodk.Dogs.Get();
            if (!dogsResult.Succeeded) return;
            var dogs = dogsResult.Data.Value;
            if (localDog.HasValue)
            {
                // Returns null when the selected dog is gone from the list, which leaves the
                // page's dog untouched. Two dogs sharing an Id would make SingleOrDefault throw.
                Common.Domain.Dog newLocalDog = dogs.SingleOrDefault(dog => dog.Id == localDog.Value.Id);
                
                if (newLocalDog != null)
                {
                    UpdateDog(newLocalDog.ToMaybe());
                    // The static Equals tolerates a null weight on either side.
                    if (localDog.HasValue && (newLocalDog.Settings.WeightUnit != localDog.Value.Settings.WeightUnit || !Equals(newLocalDog.Weight, localDog.Value.Weight))) await GetWeightForSelectedDog();
                } 
            }

            _valvoLiodk.DataSync.Unsubscribe(this);
            SubscribeDogs(dogs);
        }

        /// <summary>
        /// Sets Loading before the dog lookup so the view shows a loader. If the looked-up dog is
        /// Nothing, GetWeightForSelectedDog returns early and the state stays Loading.
        /// </summary>
        private async Task HandleCurrentDogChanged(Maybe<Id<Common.Domain.Dog>> maybeDogId)
        {
            CurrentLoadingState = LoadingState.Loading;

            var maybeDog = await GetDog(maybeDogId);
            UpdateDog(maybeDog);

            OnPropertyChanged(nameof(HasDogSelected));
            await GetWeightForSelectedDog();
        }

        /// <summary>
        /// With no dog it returns without touching the loading state. Otherwise it loads the
        /// weights and waits the configured minimum, so the loader stays visible for at least that
        /// long before the state is reset from connectivity.
        /// </summary>
        private async Task GetWeightForSelectedDog()
        {
            if (!HasDogSelected) return;
            
            var localDog = _maybeCurrentDog.Value;
            
            await GetWeightsForDog(localDog);
            await Task.Delay(TimingConfiguration.Loading.MinimumLoadStateVisibility);
            TrySetLoadingState();
        }

        /// <summary>
        /// Keeps the field, the bound dog properties and the HasDogSelected notification in step.
        /// Assigning _maybeCurrentDog directly skips the last two.
        /// </summary>
        private void UpdateDog(Maybe<Common.Domain.Dog> maybeDog)
        {
            _maybeCurrentDog = maybeDog;
            UpdateDogProperties(maybeDog);
            OnPropertyChanged(nameof(HasDogSelected));
        }

        /// <summary>
        /// Acts only on the Share status, and only when a dog with a non-default Id is selected.
        /// </summary>
        private async Task HandleAppLifecycleMessage(AppLifecycleMessage message)
        {
            if (message.Result == AppLifecycleMessage.Status.Share)
            {
                Maybe<Guid> maybeSelectedDogId =  _maybeCurrentDog.HasValue ? _maybeCurrentDog.Value.Id.ToMaybe() : Maybe<Guid>.Nothing;

                if (maybeSelectedDogId.HasValue && maybeSelectedDogId.Value != default)
                {
                    // Assigns the field directly, so the bound dog properties and HasDogSelected
                    // are not refreshed here.
                    _maybeCurrentDog = await GetDog(maybeSelectedDogId.Value);

                    // Resubscribes only when a user is signed in (a non-empty UserId) and the dog
                    // list fetch succeeds.
                    if (_state.UserId != Guid.Empty)
                    {
                        Result<List<Common.Domain.Dog>> dogsResult = await _valvoLiodk.Dogs.Get();
                        if (dogsResult.Succeeded)
                        {
                            SubscribeDogs(dogsResult.Data.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes to weight updates for each dog in the list. A callback reloads weights only
        /// when the update's Id matches the dog selected at the time it fires, so updates for other
        /// dogs are ignored.
        /// </summary>
        private void SubscribeDogs(IEnumerable<Common.Domain.Dog> dogs)
        {
            foreach (Common.Domain.Dog dog in dogs)
            {
                IObservable<Sdk.Subscriptions.Subscription> observable = _valvoLiodk.Dogs.Subscribe(DogSubscription.WeightUpdate(this, dog));
                observable.Subscribe(async subscriber =>
                {
                    if (_maybeCurrentDog.HasValue && _maybeCurrentDog.Value.Id.Equals(subscriber.Id))
                    {
                        await GetWeightForSelectedDog();
                    }
                });
            }
        }

        /// <summary>
        /// Does nothing when no dog is selected. Otherwise it gathers every entry whose local date
        /// in the dog's time zone equals the requested date and deletes them in one call. Example:
        /// an entry at 23:30 UTC belongs to the following local day in a zone two hours ahead of
        /// UTC.
        /// </summary>
        private async Task HandleOccurrenceDeleteMessage(object sender, OccurrenceDeletedMessage message)
        {
            await _maybeCurrentDog.Do(async dog =>
            {
                TimeZoneInfo dogTimeZone = _timeZoneProvider.CreateTimeZoneInfo(dog.Settings.TimeZoneName.Value);

                List<Occurrence<Common.UnitOfMeasure.Weight>> occurencesEntriesToDelete =
                    WeightHistory.WeightSeries
                        .Where(x => x.Key.ToLocalTime(dogTimeZone).Date == message.RequestedDate)
                        .ToList();

                await WeightHistory.DeleteWeightOccurrence(occurencesEntriesToDelete);
            });
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            _messenger?.Unsubscribe<DogProfileMessage>(this);
        }

        /// <summary>
        /// Sets the loading state before checking the flag, so even a skipped call refreshes it.
        /// The finally block resets the flag and IsRefreshing even when Refresh throws, which keeps
        /// later reloads possible.
        /// </summary>
        private async Task ReloadResources(bool pullToRefresh = false)
        {
            await _pageReloadLock.TriggerIfNoneWaiting(async () =>
            {
                TrySetLoadingState();
                
               if (_isReloadingResources) return;
                    
                _isReloadingResources = true;
                IsRefreshing = true;
                try
                {
                    await _refreshDogService.Refresh(pullToRefresh);
                }
                finally
                {
                    _isReloadingResources = false;
                    IsRefreshing = false;
                }
            });
        }

        /// <summary>
        /// Opens the weight editor for the selected dog through the profile component service with
        /// a fresh component view model. It passes no profile page and no panel.
        /// </summary>
        public async Task SelectWeight()
        {
            if (_maybeCurrentDog.HasValue)
            {
                var modelDog = MapToModelDog(_maybeCurrentDog.Value);
                await _profileComponentService
                    .Edit<WeightComponentViewModel>(
                        modelDog, 
                        Maybe<DogProfilePageModel>.Nothing,
                        Maybe<IProfilePanelViewModel>.Nothing,
                        new WeightComponentViewModel(_mapper, _valvoLiodk, _logger, _timeNow, _messenger, _modalService, _awardClientApi, _timeZoneProvider, _platformTimeZone, _applicationState, _lifeStageCalculator, _devicePlatformService, _mainThreadInvoker),
                        null);
            }
        }

        /// <summary>
        /// Initialises and caches the edit page model before pushing the modal. It subscribes to
        /// the modal's result message before the push, and HandleDogIdealWeightModalMessage removes
        /// that subscription after the first message arrives.
        /// </summary>
        private async Task SetIdealWeight()
        {
            var localDog = _maybeCurrentDog;
            if (localDog.HasValue)
            {
                var pageModel = new IdealWeightEditPageModel();
                pageModel.Init(MapToModelDog(localDog.Value));
                this.GetPageFromCache(pageModel);

                _messenger.Subscribe<DogIdealWeightModalMessage>(this, HandleDogIdealWeightModalMessage);
                _state.IsBodyConditionInIdealWeightFlow = true;
                await _modalService.Push<IdealWeightNavigationPageModel>(null, true);
            }
        }
        /// <summary>
        /// Acts only on messages about the selected dog. WeightUnit replaces the dog and rebuilds
        /// the history locally, and Edit replaces the dog only. Delete clears the dog, so the
        /// following GetWeightForSelectedDog returns at once.
        /// </summary>
        protected async Task HandleDogProfileMessage(DogProfileMessage dogProfileMessage)
        {
            var localDog = _maybeCurrentDog;
            if (dogProfileMessage.Dog != null && localDog.HasValue && dogProfileMessage.Dog.Id == localDog.Value.Id)
            {
                var modelDog = MapToModelDog(localDog.Value);

                switch (dogProfileMessage.Result)
                {
                    case DogProfileMessage.Status.WeightUnit:
                        UpdateDog(MapToDomainDog(dogProfileMessage.Dog).ToMaybe());
                        await DogWeightOccurrenceLocally(dogProfileMessage);
                        break;

                    case DogProfileMessage.Status.Edit:
                        UpdateDog(MapToDomainDog(dogProfileMessage.Dog).ToMaybe());
                        break;

                    case DogProfileMessage.Status.Delete:
                        UpdateDog(Maybe<Common.Domain.Dog>.Nothing);
                        await GetWeightForSelectedDog();
                        break;
                }
            }
        }
        
        /// <summary>
        /// Runs on the thread pool. It clears the history and adds one occurrence stamped at the
        /// dog's creation time holding CurrentWeight, creating an empty series first if none
        /// exists. After a unit change the history therefore shows a single point until the next
        /// full load.
        /// </summary>
        private async Task DogWeightOccurrenceLocally(DogProfileMessage dogMessage)
        {
            await Task.Run(async () =>
            {
                if (WeightHistory != null) 
                { 
                    await WeightHistory.Clear(); 
                }
                
                Common.Domain.Dog domainDog = MapToDomainDog(dogMessage.Dog);

                UtcTime dogCreationTime = domainDog.Created.At;

                var weightOccurrence = new Occurrence<Common.UnitOfMeasure.Weight>(dogCreationTime, CurrentWeight);
                
                if (WeightHistory == null)
                {
                    WeightHistory = new DogWeightSeriesViewModel(domainDog, new Common.Domain.ParameterSeries.WeightSeries(new TimeSeries<Common.UnitOfMeasure.Weight, Occurrence<Common.UnitOfMeasure.Weight>>()), CurrentWeightUnit, _timeZoneProvider, _timeNow, _mainThreadInvoker);
                }

                await WeightHistory.AddWeightOccurrence(weightOccurrence);

                ModifyItemsDependentOnWeightHistory(domainDog, WeightHistory);
                WeightHistoryRequestSuccessful = true;
            });
        }
        /// <summary>
        /// Applies a saved ideal-weight result to the selected dog. Any other result only removes
        /// the subscription that SetIdealWeight added.
        /// </summary>
        private async void HandleDogIdealWeightModalMessage(object sender, DogIdealWeightModalMessage dogIdealWeightModalMessage)
        {
            var localDog = MapToModelDog(_maybeCurrentDog.Value);
            if (dogIdealWeightModalMessage.Dog.Equals(localDog) && dogIdealWeightModalMessage.Result == DogIdealWeightModalMessage.Status.Save)
            {
                if(dogIdealWeightModalMessage.HasWeightUnitChanged)
                {
                    // Converts the stored weight from the dog's current unit to the other one. A
                    // kilogram weight becomes its pound value, and the reverse.
                    localDog.Weight = localDog.WeightUnit_Common == Common.UnitOfMeasure.WeightUnit.Kilogram ? Common.UnitOfMeasure.Weight.From(Common.UnitOfMeasure.WeightUnit.Kilogram, localDog.Weight).In(Common.UnitOfMeasure.WeightUnit.Pound) : Common.UnitOfMeasure.Weight.From(Common.UnitOfMeasure.WeightUnit.Pound, localDog.Weight).In(Common.UnitOfMeasure.WeightUnit.Kilogram);
                    localDog.WeightUnit = dogIdealWeightModalMessage.IdealWeightUnit == Common.UnitOfMeasure.WeightUnit.Kilogram ? Common.Legacy.Enums.WeightUnit.Kilogram : Common.Legacy.Enums.WeightUnit.Pound;
                }

                Date currentDate = DateNowInTimeZone(DogsTimeZone(localDog));
                localDog.IdealWeightKg = dogIdealWeightModalMessage.IdealWeightKg;
                // Clearing the ideal weight resets its set date to Undefined and the initial
                // weight to 0. Setting it stamps today's date in the dog's time zone.
                localDog.IdealWeightSetAtDate = dogIdealWeightModalMessage.IsIdealWeightSet ? currentDate : Date.Undefined;
                localDog.ProportionalWeeklyChange = dogIdealWeightModalMessage.ProportionalWeeklyChange;
                localDog.InitialWeightKg = dogIdealWeightModalMessage.IsIdealWeightSet ? dogIdealWeightModalMessage.InitialWeightKg : 0;

                Common.Domain.Dog domainDog = MapToDomainDog(localDog);
                CurrentWeightUnit = domainDog.Settings.WeightUnit;
                CurrentWeight = domainDog.Weight;
                IsIdealWeightSet = domainDog.IdealWeight.HasValue;
                IdealWeightValue = IsIdealWeightSet ? domainDog.IdealWeight.Value.Weight.In(CurrentWeightUnit) : 0;
                IdealWeightAbsoluteWeeklyWeightChange = IsIdealWeightSet ? domainDog.IdealWeight.Value.AbsoluteWeeklyWeightChange.In(CurrentWeightUnit) : 0;
                // Assigns the field directly. The Edit message sent below is one this instance is
                // itself subscribed to, and that branch calls UpdateDog.
                _maybeCurrentDog = domainDog.ToMaybe();

                await SaveDogOffline(domainDog);
                ModifyItemsDependentOnWeightHistory(domainDog, WeightHistory);
                _messenger.Send(new DogProfileMessage(localDog, DogProfileMessage.Status.Edit));
            }
            // Runs on every path, so each SetIdealWeight push handles at most one result message.
            _messenger?.Unsubscribe<DogIdealWeightModalMessage>(this);
        }

        /// <summary>
        /// Selection works as a navigation trigger. Choosing an occurrence builds a series view
        /// model over the same weight series, pushes the detail page without awaiting it, and then
        /// clears the selection so the same row can be chosen again.
        /// </summary>
        public IDogWeightHistoryViewModel SelectedWeightOccurrence
        {
            get => GetField<IDogWeightHistoryViewModel>();
            set
            {
                if (SetField(value) && value is DogWeightOccurrenceViewModel weightOccurrenceViewModel && _maybeCurrentDog.HasValue)
                {
                    var localDog = _maybeCurrentDog.Value;
                    DogWeightSeriesViewModel weightHistory = new DogWeightSeriesViewModel(localDog, WeightHistory.WeightSeries, CurrentWeightUnit, _timeZoneProvider, _timeNow, _mainThreadInvoker);
                    this.PushPageFromCacheAsync<DetailPageModel>(async model => await model.Init(IsIdealWeightSet, MapToModelDog(localDog), weightOccurrenceViewModel.EntryDate, weightHistory));
                    SetField<IDogWeightHistoryViewModel>(null);
                }
            }
        }

        /// <summary>
        /// Sets 0 when there is no ideal weight or no measurement. Otherwise it predicts today's
        /// weight from the last measurement of the latest day. If that prediction is within one
        /// week's change of target it reports 0, else the day count from today to the target date
        /// divided by 7. Example: 23 days gives 3, because integer division truncates.
        /// </summary>
        private void UpdateWeeksToGoStatus(Common.Domain.Dog domainDog, Common.Domain.ParameterSeries.WeightSeries dogWeightSeries)
        {
            if (!domainDog.IdealWeight.HasValue)
            {
                WeeksUntilIdealWeight = 0;
                return;
            }

            TimeZoneInfo timeZone = _timeZoneProvider.CreateTimeZoneInfo(domainDog.Settings.TimeZoneName.Value);
            
            var lastWeight = dogWeightSeries.LastWeightInEachDay(timeZone).OrderByDescending(x => x.Key).FirstOrDefault();
            
            if (lastWeight == null)
            {
                WeeksUntilIdealWeight = 0;
                return;
            }
            
            Date currentDate = DateNowInTimeZone(DogsTimeZone(MapToModelDog(domainDog)));
            var predictedWeight = domainDog.IdealWeight.Value.PredictedCurrentWeightIfOnTrackFromLastMeasurement(lastWeight.Value, lastWeight.Key, currentDate);
            
            var daysUntilDogIdealWeight = domainDog.IdealWeight.Value.TargetDateForIdealWeightBasedOnLastMeasurement(lastWeight.Value, lastWeight.Key);
            var daysUntilDogIdealWeightSinceToday = daysUntilDogIdealWeight.NumberOfDaysSince(_timeNow.DateNow(timeZone));

            WeeksUntilIdealWeight = domainDog.IdealWeight.Value.CurrentWeightIsWithinOneWeeksChange(predictedWeight) ? 0 : daysUntilDogIdealWeightSinceToday / 7;
        }

        /// <summary>
        /// The weekly change is set before the null-history check, so it updates even without a
        /// history.
        /// </summary>
        protected override void ModifyItemsDependentOnWeightHistory(Common.Domain.Dog domainDog, DogWeightSeriesViewModel weightHistory)
        {
            if (domainDog == null) return;

            IdealWeightAbsoluteWeeklyWeightChange = domainDog.IdealWeight.HasValue ? domainDog.IdealWeight.Value.AbsoluteWeeklyWeightChange.In(CurrentWeightUnit) : 0;

            if (weightHistory == null) return;

            if (HasDogSelected && WeightHistory.WeightSeries.Any())
            {
                var dogTimeZone = DogsTimeZone(domainDog);
                var dateNow = DateNowInTimeZone(dogTimeZone);
                var lastOccurrence = WeightHistory.WeightSeries.LastOrDefault();
                if (lastOccurrence != null)
                {
                    // Out of date once seven days have passed since the last entry's local date.
                    // If the last entry falls on day D, D+7 is out of date and D+6 is not.
                    IsWeightOutOfDate = dateNow >= lastOccurrence.Key.ToLocalTime(dogTimeZone).Date.AddDays(7);
                }
            }
            else
            {
                // Also reached when a dog is selected but its series is empty.
                IsWeightOutOfDate = true;
            }

            // A missing history or display weight yields 0.
            DisplayCentreWeightInCurrentUnit = weightHistory?.DisplayCentreWeight?.In(CurrentWeightUnit) ?? 0;
            DisplayFullScaleWeightDifferenceInCurrentUnit = weightHistory?.DisplayFullScaleWeightDifference?.In(CurrentWeightUnit) ?? 0;
            
            UpdateWeeksToGoStatus(domainDog, weightHistory.WeightSeries);

            // The feedback button depends only on the first list item, and only when that item is
            // a weight occurrence.
            var first = WeightHistory.CurrentWeightHistoryList.FirstOrDefault();
            if (first is DogWeightOccurrenceViewModel viewModel)
            {
                InitFeedbackButton(viewModel); 
            }
            else
            {
                HasFeedbackButton = false;
            }
        }

        private void TrySetLoadingState()
        {
            // Based only on connectivity: connected gives Complete, offline gives Failed.
            CurrentLoadingState = IsNetworkConnected ? LoadingState.Complete : LoadingState.Failed;
        }

        public bool HasDogSelected => _maybeCurrentDog.HasValue;
        public bool HasLocalWeightData => WeightHistory != null && WeightHistory.CurrentWeightHistoryList.Any();

        /// <summary>
        /// SwimLaneWidth is computed from this value, so each setter of its three inputs raises a
        /// change for it as well.
        /// </summary>
        public double DisplayCentreWeightInCurrentUnit
        {
            get => GetField<double>();
            set
            {
                SetField(value);
                OnPropertyChanged(nameof(SwimLaneWidth));
            }
        }

        public double DisplayFullScaleWeightDifferenceInCurrentUnit
        {
            get => GetField<double>();
            set
            {
                SetField(value);
                OnPropertyChanged(nameof(SwimLaneWidth));
            }
        }

        public bool IsWeightOutOfDate
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public ICommand ShowWeightSelectorModalCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand ShowSetIdealWeightModalCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }
        
        public ICommand RefreshDogWeightsCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        /// <summary>
        /// The lane spans two weekly changes, measured from the bottom of the displayed window
        /// (centre minus difference, up to centre plus difference). That value is scaled into a
        /// pixel range from 31 to the page width minus 31, and 31 is then subtracted. Example:
        /// centre 20 and difference 5 give min 15 and max 25. A weekly change of 0.5 gives a range
        /// of 1 and a scaled value of 16, and a 400-wide page gives maxWidth 369.
        /// </summary>
        public int SwimLaneWidth
        {
            get
            {
                double weeklyChange = IdealWeightAbsoluteWeeklyWeightChange;
                double swimLaneRange = 2 * weeklyChange;

                if (swimLaneRange <= 0) return _swimLaneWidth;

                double min = DisplayCentreWeightInCurrentUnit - DisplayFullScaleWeightDifferenceInCurrentUnit;
                double max = DisplayCentreWeightInCurrentUnit + DisplayFullScaleWeightDifferenceInCurrentUnit;

                if (max <= min) return _swimLaneWidth;
            
                // Reads the main page's current width, so Application.Current.MainPage must be set
                // whenever inputs are valid.
                double pageWidth = Xamarin.Forms.Application.Current.MainPage.Width;

                int minWidth = 31;
                double maxWidth = pageWidth - 21 - 10;
                int width = (int)ScaleDataHelper.ScaleDataRange(min, max, minWidth, maxWidth, swimLaneRange + min) - minWidth;

                _swimLaneWidth = width;

                return _swimLaneWidth;
            }
        }

        public int WeeksUntilIdealWeight
        {
            get => GetField<int>();
            set => SetField(value);
        }

        public double IdealWeightAbsoluteWeeklyWeightChange
        {
            get => GetField<double>();
            set
            {
                SetField(value);
                OnPropertyChanged(nameof(SwimLaneWidth));
            }
        }

        public LoadingState CurrentLoadingState
        {
            get => GetField<LoadingState>();
            set => SetField(value);
        }
        
        public ICommand RetryCommand { get; }
        
        public IPendingFetchUploadViewModel PendingFetchUploadViewModel { get; }
        public IPullToRefreshStrategy PullToRefreshStrategy { get; }
    }
}
