/*
 * Drives a dog's Life tab. It checks connectivity and region, loads membership and cached
 * life-page data for the selected dog, and fills tier, balances, the member-since text and a
 * monthly points ledger for binding. TryLoadPage is the central path: appearing, pull-to-refresh,
 * retry, a purchase message and a dog change all lead into it. It hands the data to
 * ShouldReloadOrUpdatePointTransactionsForSelectedDog, which fills the view models or asks for
 * another load if the selected dog changed meanwhile. ReadyToLoadMoreItems pages in older months
 * through the _timeToFetchDataTo cursor, which each full load resets and then sets again.
 */
using AlviVel.Mobile.ContentRestriction.Location;
using AlviVel.Maybe;
using AlviVel.Mobile.Client;
using AlviVel.Mobile.Connections.API.Award;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.PageModels.Subscription;
using AlviVel.Mobile.UI.Services.Awards;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Mobile.UI.Services.UI.PullToRefresh;
using AlviVel.Mobile.UI.ViewModels;
using AlviVel.Mobile.UI.ViewModels.Points;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Sdk;
using AlviVel.Sdk.Parts;
using AlviVel.Xamvvm.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using AlviVel.Common.Time;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Common.DataTransferObjects;
using AlviVel.AwardService.DataTransfer.Dtos;
using AlviVel.Sdk.Configuration;
using AlviVel.Common.Logging;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Life
{
    /// <summary>
    /// Implements IPullToRefreshPageModel so the pending fetch upload view model can be registered
    /// against this page in the constructor.
    /// </summary>
    public class LifePageModel : AlviVelPageModel, IPerformantTabChild, IPullToRefreshPageModel
    {
        private readonly IValvoLiodk _sdk;
        private readonly ICurrentChanger<Common.Domain.Dog> _currentDogService;
        private readonly IModalService _modalService;
        private readonly ILocalisedDateTimeProvider _localisedDateTimeProvider;
        private readonly IRegionRestrictionService _regionRestrictionService;
        private readonly IConnectivity _connectivity;
        private readonly IMainThreadInvoker _mainThreadInvoker;
        private readonly ILifePageCache _lifePageCache;
        private readonly IAwardClientApi _awardServiceClient;
        private readonly IMembershipSdkPart _membershipSdkPart;

        /// <summary>
        /// Membership start date, stored just before StartDateString is read to build
        /// MemberSinceText.
        /// </summary>
        private Common.Time.Date _startDate;
        /// <summary>
        /// Dog shown by the page; TryLoadPage, CurrentDogChanged, HandleProfileMessage and
        /// ShouldReloadOrUpdatePointTransactionsForSelectedDog all reassign it, so readers copy it
        /// to a local first.
        /// </summary>
        private Maybe<AlviVel.Common.Domain.Dog> _dog;
        /// <summary>
        /// Paging cursor for the ledger: the newest month not yet requested by
        /// ReadyToLoadMoreItems. While it is Nothing, load-more requests do nothing; TryLoadPage
        /// clears it and a successful member load sets it to two months before now.
        /// </summary>
        private Maybe<AlviVel.Common.Time.Date> _timeToFetchDataTo = Maybe<Date>.Nothing;

        public LifePageModel(
            IValvoLiodk sdk,
            IMessenger messenger,
            ILocalisedDateTimeProvider localisedDateTimeProvider,
            ICurrentChanger<AlviVel.Common.Domain.Dog> currentDogService,
            IModalService modalService,
            IPendingFetchUploadViewModel pendingFetchUploadViewModel,
            IPullToRefreshStrategy pullToRefreshStrategy,
            IJoinNowPageModel joinNowPageModel,
            IRegionRestrictionService regionRestrictionService,
            IConnectivity connectivity,
            IMainThreadInvoker mainThreadInvoker,
            ILifePageCache lifePageCache,
            IAwardClientApi awardServiceClient,
            IMembershipSdkPart membershipSdkPart)
        {
            _sdk = sdk;
            _currentDogService = currentDogService;
            _modalService = modalService;
            _regionRestrictionService = regionRestrictionService;
            _connectivity = connectivity;
            _mainThreadInvoker = mainThreadInvoker;
            _lifePageCache = lifePageCache;
            _localisedDateTimeProvider = localisedDateTimeProvider;
            _awardServiceClient = awardServiceClient;
            _membershipSdkPart = membershipSdkPart;

            PullToRefreshStrategy = pullToRefreshStrategy;

            _dog = Maybe<Common.Domain.Dog>.Nothing;

            Ledger = new FastObservableCollection<MonthOfPointsViewModel>();

            NavigateToPrizeStoreUrlCommand = new BaseCommand(t => NavigateToPrizeStoreUrl());

            NavigateToVetVideoCallUrlCommand = new BaseCommand(t => NavigateToVetVideoCallUrl());

            NavigateToTariffPageCommand = new BaseCommand(t => NavigateToTariffPage());

            // Pull-to-refresh reloads without the overlay spinner, because the refresh control
            // already shows progress; Retry below uses the spinner.
            RefreshCommand = new BaseCommand(f => RefreshPoints(useOverlaySpinner: false));

            RetryCommand = new BaseCommand(f => RefreshPoints(useOverlaySpinner: true));

            LoadMoreItemsCommand = new BaseCommand(ReadyToLoadMoreItems);

            ViewPerksPage = new BaseCommand(ShowPerksPage);

            ContactUsCommand = new BaseCommand(f => NavigateToContactUsPage());

            // A profile update for the shown dog refetches _dog, and a completed purchase reloads
            // the whole page with the spinner.
            messenger.Subscribe<DogProfileMessage>(this, async (subscriber, message) => await HandleProfileMessage(message));
            messenger.Subscribe<PurchaseCompleteMessage>(this, async (subscriber, message) => await TryLoadPage(useSpinner: true));

            // Dog selection changes come in through CurrentDogChanged, which only reloads while
            // the Life tab is visible.
            _currentDogService.Register(this, CurrentDogChanged);

            // The page starts in Loading so nothing is shown until the first TryLoadPage has
            // finished.
            CurrentLoadingState = LoadingState.Loading;

            PendingFetchUploadViewModel = pendingFetchUploadViewModel.WithRegistration(this.ToMaybe<IPullToRefreshPageModel>());

            JoinNowPageModel = joinNowPageModel;
        }

        private async Task ReadyToLoadMoreItems(object arg)
        {
            // The flag is raised before the cursor check, so it must also be cleared on the early
            // return below.
            IsLoadingMoreData = true;

            if (!_timeToFetchDataTo.HasValue)
            {
                IsLoadingMoreData = false;
                return;
            }
            
            // Pages back three months at a time. With cursor month M, the request spans M-3 to M-1
            // and the cursor moves to M-3, so the next call spans M-6 to M-4.
            var timeToFetchDataFrom = _timeToFetchDataTo.Value.AddMonths(-3);
            var pointsTransactionsByTimeResult = await _awardServiceClient.GetPointsTransactionsByTime(_dog.Value.Id, timeToFetchDataFrom, _timeToFetchDataTo.Value.AddMonths(-1));
            _timeToFetchDataTo = timeToFetchDataFrom.ToMaybe();
            // Keeps the load-more indicator up for at least the minimum visibility time, even when
            // the call returns quickly.
            await Task.Delay(TimingConfiguration.Loading.MinimumLoadStateVisibility);
            IsLoadingMoreData = false;

            if (pointsTransactionsByTimeResult.Failed)
            {
                // A failed page moves the whole tab into the Failed state, not just the load-more
                // area.
                CurrentLoadingState = LoadingState.Failed;
                return;
            }

            pointsTransactionsByTimeResult.Data.Do(months =>
            {
                if (months.Any())
                {
                    // Older months are appended after those already listed, so the ledger stays
                    // newest first as long as the service returns each batch in that order.
                    Ledger.AddRange(ConvertToCollapsibles(months));
                }
            });
        }

        private static List<MonthOfPointsViewModel> ConvertToCollapsibles(IEnumerable<MonthDto> pointsTransactionsByTimeResult)
        {
            // Each MonthDto becomes one MonthOfPointsViewModel in the same order; an empty input
            // gives an empty list.
            var monthsViewModel = pointsTransactionsByTimeResult.Select(month => new MonthOfPointsViewModel(month)).ToList();

            return monthsViewModel;
        }

        public ICommand NavigateToPrizeStoreUrlCommand { get; }
        public ICommand NavigateToVetVideoCallUrlCommand { get; }
        public ICommand NavigateToTariffPageCommand { get; }
        public ICommand ViewPerksPage { get; }
        public ICommand RetryCommand { get; }
        public ICommand ContactUsCommand { get; }

        public LoadingFailureReason FailureReason
        {
            get => GetField<LoadingFailureReason>();
            set => SetField(value);
        }

        public IPendingFetchUploadViewModel PendingFetchUploadViewModel { get; }

        public IJoinNowPageModel JoinNowPageModel
        {
            get => GetField<IJoinNowPageModel>();
            set => SetField(value);
        }

        public bool HasMembership
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public TierViewModel CurrentTierViewModel
        {
            get => GetField<TierViewModel>();
            set => SetField(value);
        }

        public PointsToGoViewModel PointsToGoViewModel
        {
            get => GetField<PointsToGoViewModel>();
            set => SetField(value);
        }

        public List<MarketingMessage> PerkMarketingMessages
        {
            get => GetField<List<MarketingMessage>>();
            set => SetField(value);
        }

        public int AvailableBalance
        {
            get => GetField<int>();
            set => SetField(value);
        }

        public int LifetimeBalance
        {
            get => GetField<int>();
            set => SetField(value);
        }

        public string MemberSinceText
        {
            get => GetField<string>();
            set => SetField(value);
        }

        /// <summary>
        /// Full month name from the localised provider followed by the year, for example the month
        /// name then a space then 2021.
        /// </summary>
        protected string StartDateString => $"{_localisedDateTimeProvider.Get(_startDate, DateTimeViewFormat.FullNameOfMonth)} {_startDate.Year}";

        public bool NextTierAvailable
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public FastObservableCollection<MonthOfPointsViewModel> Ledger { get; }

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

        public LoadingState CurrentLoadingState
        {
            get => GetField<LoadingState>();
            set => SetField(value);
        }

        public ICommand LoadMoreItemsCommand { get; }

        public IPullToRefreshStrategy PullToRefreshStrategy { get; }

        private async Task NavigateToTariffPage()
        {
            // Copied to a local so a concurrent reassignment of _dog cannot change between the
            // check and the Init call.
            var localDog = _dog;
            if (!localDog.HasValue)
            {
                return;
            }

            try
            {
                await _modalService.Push<TariffPageModel>(model => model.Init(localDog.Value.Id));
            }
            catch (Exception e)
            {
                // Errors while pushing the modal are logged and not rethrown, so the command never
                // faults.
                L.Log(LogLevel.Error, this, e);
            }
        }

        /// <summary>
        /// Passes the perk messages held at the moment of the tap.
        /// </summary>
        private Task ShowPerksPage(object arg) => _modalService.Push<PerksPageModel>(pm => pm.Init(PerkMarketingMessages));

        public override async void OnAppearing()
        {
            // The page load finishes before the pending upload state is checked and the base
            // handler runs.
            await TryLoadPage();
            await PendingFetchUploadViewModel.CheckCurrentState();
            base.OnAppearing();
        }

        public async Task TryLoadPage(bool useSpinner = true)
        {
            // Offline and unsupported-region checks come first and set a specific FailureReason
            // without calling any service.
            if (!_connectivity.IsConnected)
            {
                CurrentLoadingState = LoadingState.Failed;
                FailureReason = LoadingFailureReason.PhoneOffline;
                return;
            }

            if (!_regionRestrictionService.AllowsAccess())
            {
                CurrentLoadingState = LoadingState.Failed;
                FailureReason = LoadingFailureReason.LocationNotSupported;
                return;
            }

            // Clears the paging cursor so load-more stays inactive until fresh data sets it again.
            _timeToFetchDataTo = Maybe<Common.Time.Date>.Nothing;

            // loadingComplete and loadDisplayInProgress are shared with the timer callback. The
            // spinner appears only if loading outlasts MinimumLoadTrigger, and once shown it stays
            // for at least MinimumLoadStateVisibility.
            var loadingComplete = false;
            var loadDisplayInProgress = false;
            if (useSpinner)
            {
                // this spinner will be on until: the loading is complete for longer than minimum time and the display code
                // completes for at least the minimum time, or the service is unreachable - whichever is longer
                var timer = new System.Timers.Timer(TimingConfiguration.Loading.MinimumLoadTrigger.TotalMilliseconds) { AutoReset = false };
                // AutoReset is false, so this runs at most once. It does nothing if loading has
                // already finished, otherwise it shows Loading and marks the minimum display
                // window as in progress.
                timer.Elapsed += async (s, e) =>
                {
                    if (loadingComplete)
                        return;
                    CurrentLoadingState = LoadingState.Loading;
                    loadDisplayInProgress = true;
                    await Task.Delay(TimingConfiguration.Loading.MinimumLoadStateVisibility);
                    loadDisplayInProgress = false;
                };
                timer.Start();
            }

            await _currentDogService.Current.Do(async currentDogId =>
            {
                // called just here because it is directly related to the Life Tab
                var membershipResult = await _membershipSdkPart.GetMembership(currentDogId);

                if (membershipResult.Failed)
                {
                    // A failed membership call ends the load as ServerUnreachable before the dog
                    // or cache is touched.
                    FailureReason = LoadingFailureReason.ServerUnreachable;
                    CurrentLoadingState = LoadingState.Failed;
                    loadingComplete = true;
                    return;
                }

                _dog = (await GetDog(currentDogId.ToMaybe()));

                try
                {
                    var editLifeDataResult = await _lifePageCache.Get(_dog.Value.Id);

                    if (editLifeDataResult.Failed)
                    {
                        CurrentLoadingState = LoadingState.Failed;
                        FailureReason = LoadingFailureReason.ServerUnreachable;
                        loadingComplete = true;
                        return;
                    }

                    // Data is read as present after a successful Get; the inner Maybe below
                    // decides membership.
                    var lifePageData = editLifeDataResult.Data.Value;

                    // both complete so now let the the timer do nothing more to the loading state
                    // the timer might tick once still due to the lousy resolution
                    loadingComplete = true;

                    // handle a rare race condition where both the API call and the timer expire at the same time
                    while (loadDisplayInProgress)
                        await Task.Delay(10);

                    // Membership is taken from whether the cached life-page data holds a value,
                    // not from membershipResult.
                    HasMembership = lifePageData.HasValue;

                    if (!HasMembership)
                    {
                        CurrentLoadingState = LoadingState.Complete;
                        // Non-members get the join-now content initialised on the main thread, and
                        // the ledger and tier fields are left as they were.
                        await _mainThreadInvoker.InvokeOnMainThreadAsync(() => JoinNowPageModel.Init());
                        return;
                    }

                    var lifePageDto = lifePageData.Value;

                    // The current dog id is converted to the typed Id so the helper can compare it
                    // with _dog and with the current selection.
                    if (await ShouldReloadOrUpdatePointTransactionsForSelectedDog(new Common.Identification.Id<Common.Domain.Dog>(currentDogId.AsGuid).ToMaybe(), lifePageDto))
                    {
                        // The selection changed during the load, so the page reloads for the newly
                        // selected dog instead of showing stale data.
                        await TryLoadPage(useSpinner: true);
                    }
                    else
                    {
                        // The ledger and tier data were already applied inside the helper; only
                        // the member-since text and the final state are set here.
                        _startDate = lifePageDto.MembershipStartDate;
                        MemberSinceText = string.Format(AlviVelLifeResources.MemberSince, StartDateString);
                        CurrentLoadingState = LoadingState.Complete;
                    }
                }
                catch (Exception e)
                {
                    // Any exception in the cache or display steps marks loading as complete, so a
                    // late timer tick cannot switch the state back to Loading.
                    loadingComplete = true;
                    CurrentLoadingState = LoadingState.Failed;
                    FailureReason = LoadingFailureReason.ServerUnreachable;
                    L.Log(LogEntry.Error(this, LogData.Create(e)));
                }
            });
        }

        private async Task CurrentDogChanged(Maybe<Common.Identification.Id<Common.Domain.Dog>> dogId)
        {
            // Changes made while another tab is active are ignored here; OnAppearing loads the
            // page when the tab is shown.
            if (AlviVelApplication.CurrentTabTrackingService.CurrentDogTab != DogTabs.DogLife)
            {
                return;
            }

            CurrentLoadingState = LoadingState.Loading;

            // _dog is set before the reload, and TryLoadPage sets it again from the current
            // selection.
            _dog = (await GetDog(dogId));

            await TryLoadPage(useSpinner: true);
        }

        private async Task HandleProfileMessage(DogProfileMessage message)
        {
            if (message.Result == DogProfileMessage.Status.Update)
            {
                var localDog = _dog;
                // Only an update to the dog currently shown triggers a refetch; other dogs'
                // updates and other statuses are ignored.
                if (localDog.HasValue && localDog.Value.Id.Equals(message.Dog.Id))
                    _dog = (await GetDog(message.Dog.Id));
            }
        }

        private async Task RefreshPoints(bool useOverlaySpinner = true)
        {
            try
            {
                // called just here because it is directly related to the Life Tab
                await _membershipSdkPart.Invalidate();
                IsRefreshing = true;
                // Invalidate is awaited first, so it has finished before TryLoadPage asks for
                // membership.
                await TryLoadPage(useOverlaySpinner);
            }
            finally
            {
                // Reset in finally so the refresh indicator clears even if invalidation or the
                // load throws.
                IsRefreshing = false;
            }
        }

        /// <summary>
        /// Returns Nothing without a lookup when no id is given; otherwise the dog comes from the
        /// SDK domain store.
        /// </summary>
        private async Task<Maybe<Common.Domain.Dog>> GetDog(Maybe<Common.Identification.Id<Common.Domain.Dog>> dogId) =>
            dogId.HasValue ? await _sdk.Domain.Get<Common.Domain.Dog>(dogId.Value.AsGuid) : Maybe<Common.Domain.Dog>.Nothing;

        /// <summary>
        /// Wraps a raw Guid in a typed Id so both overloads share one lookup path.
        /// </summary>
        private Task<Maybe<Common.Domain.Dog>> GetDog(Guid dogId) =>
            GetDog(new Common.Identification.Id<Common.Domain.Dog>(dogId).ToMaybe());

        private async Task NavigateToPrizeStoreUrl() => await _openUrlService.AlviVelLifePrizeStore();

        private async Task NavigateToVetVideoCallUrl() => await _openUrlService.AlviVelLifeVetVideoCall();

        private async Task NavigateToContactUsPage() => await _openUrlService.ContactUs();

        /// <summary>
        /// This method needs to be called after confirming the dog is a member
        /// </summary>
        private async Task<bool> ShouldReloadOrUpdatePointTransactionsForSelectedDog(Maybe<Common.Identification.Id<Common.Domain.Dog>> dogId, LifePageDto lifePageDto)
        {
            var currentlySelectedDog = _dog;
            // Runs only when the shown dog exists and matches the given id, or when no id was
            // given; in every other case the method returns false and changes nothing.
            if (currentlySelectedDog.HasValue
                && (!dogId.HasValue || currentlySelectedDog.Value.Id == dogId.Value.AsGuid))
            {
                try
                {
                    // Refetches the dog on a pool thread before the view models are filled.
                    _dog = await Task.Run(() => GetDog(dogId));

                    if (_dog.HasValue)
                    {
                        var membershipPlansResult = HasMembership;
                        if (membershipPlansResult)
                        {
                            var dogTierId = _currentDogService.Current;

                            // Returns true when the current selection differs from the dog this
                            // data was loaded for, so TryLoadPage reloads instead of showing the
                            // old dog's data.
                            if (dogTierId.HasValue && dogId.HasValue
                            && !dogTierId.Value.Equals(dogId.Value))
                            {
                                return true;
                            }

                            var currentTier = lifePageDto.CurrentTier;
                            // The tier colour is built from its red, green and blue parts with
                            // full opacity.
                            var colourRGB = currentTier.ColourRGB;

                            CurrentTierViewModel = new TierViewModel(
                                currentTier.Id,
                                currentTier.Name,
                                currentTier.DogTierName,
                                currentTier.Threshold,
                                new TierBannerViewModel(currentTier.ImageSource),
                                System.Drawing.Color.FromArgb(colourRGB.Red, colourRGB.Green, colourRGB.Blue));

                            LifetimeBalance = lifePageDto.TotalPointBalance;

                            if (lifePageDto.NextTier.HasValue)
                            {
                                var nextTier = lifePageDto.NextTier.Value;
                                NextTierAvailable = true;
                                // Points to go is the next tier's threshold minus the lifetime
                                // balance; a threshold of 5000 with 3200 lifetime points gives
                                // 1800.
                                PointsToGoViewModel = new PointsToGoViewModel(nextTier.Threshold - LifetimeBalance, nextTier.Name);
                            }
                            else
                            {
                                NextTierAvailable = false;
                            }

                            AvailableBalance = lifePageDto.CurrentPointBalance;

                            // Sets the paging cursor two months before the current UTC date. From
                            // there ReadyToLoadMoreItems continues into months older than those in
                            // lifePageDto.Months, assuming that list covers the recent ones.
                            var dateToFetchDataTo = DateTime.UtcNow.AddMonths(-2);

                            _timeToFetchDataTo = new Date(dateToFetchDataTo.Year, dateToFetchDataTo.Month, dateToFetchDataTo.Day).ToMaybe();

                            // The ledger is bound to the UI, so it is rebuilt on the main thread.
                            // This call is not awaited, so the method can return before the ledger
                            // is replaced.
                            _mainThreadInvoker.BeginInvokeOnMainThread(() =>
                            {
                                var months = ConvertToCollapsibles(lifePageDto.Months);

                                // first month is open
                                if (months.Any())
                                {
                                    // Only the newest month starts expanded; the rest stay
                                    // collapsed.
                                    months[0].IsExpanded = true;
                                }

                                // Reset replaces the whole ledger, dropping any months added
                                // earlier by load-more.
                                Ledger.Reset(months);
                            });
                        }
                    }
                }
                catch (Exception x)
                {
                    // Exceptions here are logged and the method returns false, so TryLoadPage
                    // marks the page Complete without the tier or ledger updates.
                    L.Log(LogEntry.Error(this, LogData.Create(x)));
                }
            }

            return false;
        }

    }
}
