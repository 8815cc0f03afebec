/*
 * Shows the current dog's badge album and keeps it in step with the selected dog. The page takes
 * the dog from the current-dog service and loads it from the domain. It fetches the dog's badge
 * page from the cache and maps in-progress and completed badges into view models; completed badges
 * are grouped into rows of two for display. Loads start on appearing, on a current-dog change, on
 * retry, and on pull-to-refresh, which first invalidates the badge and membership caches. A shared
 * fetch-failure flag lets the two parallel reloads report failure without a later Complete
 * overwriting it. A membership check decides whether the subscription advert is shown.
 */
using AlviVel.AwardService.DataTransfer.Dtos;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Models.Legacy;
using AlviVel.Mobile.Purchasing.InAppPurchase;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Badge;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Mobile.UI.Services.UI.PullToRefresh;
using AlviVel.Mobile.UI.ViewModels;
using AlviVel.Mobile.UI.ViewModels.Subscription;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Maybe;
using AlviVel.Sdk;
using AlviVel.Sdk.Configuration;
using AlviVel.Sdk.Parts;
using AlviVel.Xamvvm.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Dog = AlviVel.Common.Domain.Dog;
using Device = Xamarin.Forms.Device;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Badges
{
    public class BadgesAlbumPageModel :
        AlviVelPageModel,
        IPerformantTabChild,
        IPullToRefreshPageModel
    {
        /// <summary>
        /// Set only by HandleCurrentDogChanged when the new dog is found locally; TryLoadPage reads
        /// the dog from the current-dog service, not from this field.
        /// </summary>
        public Guid DogId = Guid.Empty;
        /// <summary>
        /// Replaced as a whole list by ReloadAwarded; HasAwardedBadges and the awarded badge detail
        /// navigation both read it.
        /// </summary>
        public List<BadgeViewModel> AwardedBadges { get; set; } = new List<BadgeViewModel>();

        /// <summary>
        /// Written by HandleCurrentDogChanged and TryLoadPage; while it is Nothing, SetupPPLButton
        /// skips the membership check.
        /// </summary>
        private Maybe<Dog> _currentDogMaybe = Maybe<Dog>.Nothing;

        private readonly IValvoLiodk _valvoLiodk;
        private readonly ILocalisedDateTimeProvider _dateTimeProvider;
        private readonly ICurrentChanger<Dog> _currentDogService;

        private readonly IModalService _modalService;

        private readonly ISubscriptionPurchaser _subscriptionPurchaser;
        private readonly IMembershipSdkPart _membershipSdkPart;
        private readonly IBadgesPageCache _badgesPageCache;
        private readonly IMainThreadInvoker _mainThreadInvoker;

        /// <summary>
        /// Replaced by ReloadInProgress and read through FirstInProgressBadge and by the
        /// in-progress detail navigation.
        /// </summary>
        private IEnumerable<BadgeViewModel> _inProgressBadges = new List<BadgeViewModel>();

        /// <summary>
        /// Cleared before each pair of reloads and set by GetBadgePageDto on a failed fetch;
        /// TryLoadPage reads it afterwards so a Failed state is not replaced by Complete.
        /// </summary>
        private bool _badgePageFetchFailed;

        public BadgesAlbumPageModel(
            IMessenger messenger,
            IValvoLiodk valvoLiodk,
            ILocalisedDateTimeProvider dateTimeProvider,
            ICurrentChanger<Dog> currentDogService,
            IModalService modalService,
            ISubscriptionPurchaser subscriptionPurchaser,
            IMembershipSdkPart membershipSdkPart,
            IPendingFetchUploadViewModel pendingFetchUploadViewModel,
            IPullToRefreshStrategy pullToRefreshStrategy,
            IBadgesPageCache badgesPageCache,
            IMainThreadInvoker mainThreadInvoker) : base()
        {
            _valvoLiodk = valvoLiodk;
            _dateTimeProvider = dateTimeProvider;
            _currentDogService = currentDogService;
            _subscriptionPurchaser = subscriptionPurchaser;
            _modalService = modalService;
            _membershipSdkPart = membershipSdkPart;
            _badgesPageCache = badgesPageCache;
            _mainThreadInvoker = mainThreadInvoker;

            PullToRefreshStrategy = pullToRefreshStrategy;

            ShowInProgressBadgeDetailsCommand = new BaseCommand<BadgeViewModel>(t => ShowInProgressBadgeDetails(t));
            ShowAwardedBadgeDetailsCommand = new BaseCommand<BadgeViewModel>(t => ShowAwardedBadgeDetails(t));
            // Retry runs the same non-refresh load as appearing, with the loading spinner and no
            // cache invalidation.
            RetryCommand = new BaseCommand(t => TryLoadPage(false));

            RefreshDogBadgesCommand = new Command(async (obj) => await ExecuteRefreshDogBadgesCommand());

            AwardedBadgesGroupedRows = new FastObservableCollection<AwardedBadgeRow>();

            // A completed purchase only re-evaluates the advert and button; badges are not
            // reloaded.
            messenger.Subscribe<PurchaseCompleteMessage>(this, async (subscriber, message) => await HandlePurchaseComplete());

            _currentDogService.Register(this, HandleCurrentDogChanged);
            // Registers this page with the pending view model so that it can take part in
            // pull-to-refresh.
            PendingFetchUploadViewModel = pendingFetchUploadViewModel.WithRegistration(this.ToMaybe<IPullToRefreshPageModel>());
        }

        #region Paging

        public override async void OnAppearing()
        {
            // The page load, advert setup and pending-state check run concurrently;
            // base.OnAppearing runs only after all three finish.
            await Task.WhenAll(
                TryLoadPage(false),
                SetupPPLButton(),
                PendingFetchUploadViewModel.CheckCurrentState());
            base.OnAppearing();
        }

        private async Task SetupPPLButton()
        {
            if (_currentDogMaybe.HasValue)
            {
                Result<bool> membershipCheckResult = await _membershipSdkPart.HasMembership(new Id<Dog>(_currentDogMaybe.Value.Id));
                // The advert is shown only when the check succeeded and reported no membership; a
                // failed check hides it. With no dog loaded, ShowAdvert keeps its previous value.
                ShowAdvert = membershipCheckResult.Succeeded && !membershipCheckResult.Data.Value;
            }
            if (ShowAdvert)
            {
                // The button is rebuilt only while the advert is shown; otherwise the previous
                // SubscriptionButton stays as it was.
                SubscriptionButton = await SubscriptionButtonViewModel.ForCurrentSubscriptionState(_subscriptionPurchaser, _modalService);
            }
        }

        private async Task HandleCurrentDogChanged(Maybe<Id<Dog>> currentDogId)
        {
            // Loading is shown at once, before the dog lookup, so the page does not show the old
            // dog's state meanwhile.
            CurrentLoadingState = LoadingState.Loading;
            await currentDogId.Do(async dogId =>
            {

                Maybe<Dog> newLocalDog = await _valvoLiodk.Domain.Get<Dog>(dogId.AsGuid);
                // If the new dog is not found locally, the previous dog and DogId are kept.
                if (newLocalDog.HasValue)
                {
                    _currentDogMaybe = newLocalDog;
                    DogId = newLocalDog.Value.Id;
                }
            });
            await Task.WhenAll(TryLoadPage(false), SetupPPLButton());
        }

        private async Task<Maybe<Dog>> GetDog(Guid dogId)
        {
            IDomainSdkPart domainPart = _valvoLiodk.Domain;
            return await domainPart.Get<Dog>(dogId);
        }

        private async Task<Maybe<BadgePageDto>> GetBadgePageDto(Guid dogId)
        {
            // Each load calls this twice, once from each reload.
            Result<BadgePageDto> badgesResult = await _badgesPageCache.GetBadgePage(dogId);
            if (badgesResult.Failed)
            {
                _badgePageFetchFailed = true;
                // Marks the whole page as failed; the caller then returns without touching its
                // list.
                CurrentLoadingState = LoadingState.Failed;
                return Maybe<BadgePageDto>.Nothing;
            }
            return badgesResult.Data;
        }

        private async Task HandlePurchaseComplete()
        {
            await SetupPPLButton();
        }

        private async Task ReloadAwarded(Guid dogId)
        {
            Maybe<BadgePageDto> badgePageDto = await GetBadgePageDto(dogId);
            if (!badgePageDto.HasValue)
            {
                return;
            }
            List<CompletedBadgeDto> completedBadgeDtos = badgePageDto.Value.CompletedBadges;

            List<BadgeViewModel> awardedBadges = MapAwardedBadgesToBadgeViewModelList(completedBadgeDtos);
            List<AwardedBadgeRow> groupedAwardedBadges = new List<AwardedBadgeRow>();
            // Pairs badges into rows; for 5 badges, i takes 0, 2 and 4, giving rows (0,1), (2,3)
            // and (4,null).
            for (int i = 0; i < awardedBadges.Count(); i += 2)
            {
                BadgeViewModel item1 = awardedBadges[i];
                BadgeViewModel item2 = i + 1 < awardedBadges.Count ? awardedBadges[i + 1] : null;
                groupedAwardedBadges.Add(new AwardedBadgeRow(item1, item2));
            }
            // Assigned on the calling thread, before the queued UI update below runs.
            AwardedBadges = awardedBadges;

            // The collection reset and the HasAwardedBadges notification are marshalled to the
            // main thread because the bound UI observes them.
            _mainThreadInvoker.BeginInvokeOnMainThread(() =>
            {
                AwardedBadgesGroupedRows.Reset(groupedAwardedBadges);
                OnPropertyChanged(nameof(HasAwardedBadges));
            });
        }

        private async Task ReloadInProgress(Guid dogId)
        {
            Maybe<BadgePageDto> badgePageDto = await GetBadgePageDto(dogId);
            if (!badgePageDto.HasValue)
            {
                return;
            }
            List<InProgressBadgeDto> inProgressBadgeDtos = badgePageDto.Value.InProgressBadges;
            _inProgressBadges = MapInProgressBadgesToBadgeViewModelList(inProgressBadgeDtos);
            // FirstInProgressBadge is computed, so its change must be raised by hand after the
            // list is replaced.
            OnPropertyChanged(nameof(FirstInProgressBadge));
        }

        private async Task TryLoadPage(bool withRefreshingCall)
        {
            // Without a network connection, nothing is fetched; Retry or a refresh starts the load
            // again.
            if (!IsNetworkConnected)
            {
                CurrentLoadingState = LoadingState.Failed;
                return;
            }
            // A normal load shows the loading state for at least the configured minimum time;
            // pull-to-refresh shows IsRefreshing instead.
            if (!withRefreshingCall)
            {
                CurrentLoadingState = LoadingState.Loading;
                await Task.Delay(TimingConfiguration.Loading.MinimumLoadStateVisibility);
            }

            if (!_currentDogService.Current.HasValue)
            {
                // With no current dog, the page is marked Complete and keeps whatever lists it
                // already held.
                CurrentLoadingState = LoadingState.Complete;
                return;
            }

            await _currentDogService.Current.Do(async (currentDogId) =>
            {
                Maybe<Dog> dogMaybe = await GetDog(currentDogId.AsGuid);
                
                _currentDogMaybe = dogMaybe;

                if (dogMaybe.IsNothing())
                {
                    // A current dog that no longer exists locally is cleared from the service, and
                    // this method sets no final loading state.
                    _currentDogService.Change(Maybe<Id<Dog>>.Nothing);
                    return;
                }

                try
                {
                    Guid dogId = dogMaybe.Value.Id;
                    if (withRefreshingCall)
                    {
                        // On refresh, both caches are invalidated before the refetch so that the
                        // fetch and the membership check get fresh data.
                        await _badgesPageCache.Invalidate();
                        await _membershipSdkPart.Invalidate();
                        await SetupPPLButton();
                    }
                    _badgePageFetchFailed = false;
                    // Both reloads run in parallel, and either one can set the failure flag.
                    await Task.WhenAll(ReloadInProgress(dogId), ReloadAwarded(dogId));
                    // Complete is set only if no reload returned early on failure, so the Failed
                    // state it set is kept.
                    if (!_badgePageFetchFailed)
                    {
                        CurrentLoadingState = LoadingState.Complete;
                    }
                }
                catch (Exception ex)
                {
                    L.Log(LogEntry.Error(this, LogData.Create(ex)));
                    // Exceptions from invalidation or either reload are logged and turned into the
                    // Failed state.
                    CurrentLoadingState = LoadingState.Failed;
                }
            });
        }

        /// <summary>
        /// Public because the awarded-badge modal uses it to build view models in the same way as
        /// this page.
        /// </summary>
        public List<BadgeViewModel> MapAwardedBadgesToBadgeViewModelList(List<CompletedBadgeDto> completedBadgeDtos)
        {
            return completedBadgeDtos.Select(badge => new BadgeViewModel(badge, _dateTimeProvider)).ToList();
        }

        private List<BadgeViewModel> MapInProgressBadgesToBadgeViewModelList(List<InProgressBadgeDto> inProgressBadgeDtos)
        {
            // In-progress view models are built without the date-time provider that the awarded
            // ones get.
            return inProgressBadgeDtos.Select(badge => new BadgeViewModel(badge)).ToList();
        }

        private async Task ExecuteRefreshDogBadgesCommand()
        {
            IsRefreshing = true;
            // IsRefreshing stays true for the whole refresh load and is cleared when it ends.
            await TryLoadPage(true);
            IsRefreshing = false;
        }

        #endregion

        #region Actions/Navigation

        private void ShowInProgressBadgeDetails(BadgeViewModel requestedBadge)
        {
            NavigateToBadgeDetail(_inProgressBadges, requestedBadge, true);
        }

        private void ShowAwardedBadgeDetails(BadgeViewModel requestedBadge)
        {
            NavigateToBadgeDetail(AwardedBadges, requestedBadge, true);
        }

        public void NavigateToBadgeDetail(IEnumerable<BadgeViewModel> badges, BadgeViewModel requestedBadge, bool animateNavigation)
        {
            // The push is queued on the main thread, and this method returns before navigation
            // happens.
            _mainThreadInvoker.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await this.PushPageFromCacheAsync<BadgeDetailPageModel>(
                        async pm => await pm.Init(badges, requestedBadge),
                        animated: animateNavigation);

                    // After the detail page is pushed, the album is set back to Loading.
                    CurrentLoadingState = LoadingState.Loading;
                }
                catch (InvalidOperationException)
                {
                }
                catch (Exception ex)
                {
                    L.Log(LogLevel.Error, this, ex);
                    throw;
                }
            });
        }

        #endregion

        #region Properties / Commands

        /// <summary>
        /// Null when there are no in-progress badges.
        /// </summary>
        public BadgeViewModel FirstInProgressBadge => _inProgressBadges.FirstOrDefault();

        public FastObservableCollection<AwardedBadgeRow> AwardedBadgesGroupedRows
        {
            get => GetField<FastObservableCollection<AwardedBadgeRow>>();
            set => SetField(value);
        }

        public bool IsRefreshing
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        /// <summary>
        /// Computed from AwardedBadges; ReloadAwarded raises its change notification.
        /// </summary>
        public bool HasAwardedBadges => AwardedBadges.Any();

        public bool ShowAdvert
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public SubscriptionButtonViewModel SubscriptionButton
        {
            get => GetField<SubscriptionButtonViewModel>();
            set => SetField(value);
        }

        public LoadingState CurrentLoadingState
        {
            get => GetField<LoadingState>();
            set => SetField(value);
        }
        
        public ICommand ShowInProgressBadgeDetailsCommand { get; }
        public ICommand ShowAwardedBadgeDetailsCommand { get; }
        public ICommand RefreshDogBadgesCommand { get; }
        public ICommand RetryCommand { get; }
        public IPendingFetchUploadViewModel PendingFetchUploadViewModel { get; }
        public IPullToRefreshStrategy PullToRefreshStrategy { get; }
        #endregion
    }
}
