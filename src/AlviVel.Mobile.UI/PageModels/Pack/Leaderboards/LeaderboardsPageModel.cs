/*
 * Loads pack leaderboards and turns the cached server response into leaderboard models and per-dog
 * exclusion notices. A load starts from OnAppearing (through LoadIfPackAreaVisible with the
 * current tab area), from Retry, from Refresh or from pull-to-refresh. LoadPageContent checks
 * connectivity, then membership, then reads the leaderboard cache. It records each outcome in
 * CurrentLoadingState and FailureReason. Pull-to-refresh invalidates the cache before reloading.
 * When some exclusion reports a missing membership, one navigation command, chosen by whether the
 * device holds an active purchase, is shared by those exclusions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Common.Extensions;
using AlviVel.Common.Life;
using AlviVel.Common.Shared.Monad;
using AlviVel.Maybe;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models.Pack;
using AlviVel.Mobile.Purchasing.InAppPurchase;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.PageModels.Pack.Statistics;
using AlviVel.Mobile.UI.PageModels.Subscription;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Pack;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Mobile.UI.Services.UI.PullToRefresh;
using AlviVel.Mobile.UI.Services.UI.TabTracking;
using AlviVel.PackArea.DataTransfer.Dtos;
using AlviVel.Sdk.Parts;
using AlviVel.Xamvvm.Core;
using ExclusionType = AlviVel.Mobile.Models.Pack.ExclusionType;

namespace AlviVel.Mobile.UI.PageModels.Pack.Leaderboards
{
    public class LeaderboardsPageModel : PackTabPageModel, IPullToRefreshPageModel
    {
        private readonly ILeaderboardCache _leaderboardCache;
        private readonly ISubscriptionPurchaser _subscriptionPurchaser;
        private readonly IMembershipSdkPart _membershipSdkPart;
        private readonly IModalService _modalService;
        private readonly IConnectivity _connectivity;
        private readonly ICurrentTabTrackingService _tabTrackingService;
        private readonly ICurrentChanger<Dog> _currentDogService;
        private readonly IDogProfileLauncher _dogProfileLauncher;

        private readonly IBaseFactory _baseFactory;

        public LeaderboardsPageModel(
            ILeaderboardCache leaderboardCacheCache,
            ISubscriptionPurchaser subscriptionPurchaser,
            IModalService modalService,
            IMembershipSdkPart membershipSdkPart,
            IPullToRefreshStrategy pullToRefreshStrategy,
            IConnectivity connectivity,
            IMessenger messenger,
            ICurrentTabTrackingService tabTrackingService,
            ICurrentChanger<Dog> currentDogService,
            IDogProfileLauncher dogProfileLauncher) : base(
            messenger)
        {
            _leaderboardCache = leaderboardCacheCache;
            _subscriptionPurchaser = subscriptionPurchaser;
            _modalService = modalService;
            _membershipSdkPart = membershipSdkPart;
            _connectivity = connectivity;
            _tabTrackingService = tabTrackingService;
            _currentDogService = currentDogService;
            _dogProfileLauncher = dogProfileLauncher;
            PullToRefreshStrategy = pullToRefreshStrategy;

            // Retry and Refresh do not invalidate the cache, so after a completed load with cached
            // data they return at once through the first check in LoadPageContent.
            RetryCommand = new BaseCommand(obj => LoadPageContent());
            RefreshCommand = new BaseCommand(obj => LoadPageContent());

            // The refreshing flag is raised before the reload, and LoadPageContent's finally block
            // lowers it. Without the invalidation, a Complete state with a cached value would make
            // the load return before fetching.
            PullToRefreshCommand = new BaseCommand(async obj =>
            {
                PullToRefreshStrategy.IsPullToRefreshing = true;
                await _leaderboardCache.Invalidate();
                await LoadPageContent();
            });

            // Starts in Loading, so the page stays in that state until the first load completes or
            // fails.
            CurrentLoadingState = LoadingState.Loading;
        }

        /// <summary>
        /// Async void to match the base lifecycle method; base.OnAppearing runs only after the
        /// awaited load call returns.
        /// </summary>
        public override async void OnAppearing()
        {
            await LoadIfPackAreaVisible(_tabTrackingService.CurrentArea);
            base.OnAppearing();
        }

        public LoadingFailureReason FailureReason
        {
            get => GetField<LoadingFailureReason>();
            set => SetField(value);
        }
        
        /// <summary>
        /// Every early return leaves the state either Complete (already loaded) or Failed with a
        /// FailureReason set. The finally block clears the pull-to-refresh flag on every path,
        /// including when an exception propagates.
        /// </summary>
        public override async Task LoadPageContent()
        {
            try
            {
                // Skips work only when a previous load completed and the cache still reports a
                // value; a Loading or Failed state always reloads.
                if (CurrentLoadingState == LoadingState.Complete && await _leaderboardCache.HasValue())
                    return;

                // Connectivity is checked before the state becomes Loading, so being offline goes
                // straight to Failed with PhoneOffline.
                if (!CheckConnectivity())
                    return;

                CurrentLoadingState = LoadingState.Loading;

                // A failed membership lookup or an empty membership list stops the load before the
                // leaderboard fetch.
                if (!await CheckMembershipStatus())
                    return;

                Result<LeaderboardResponseDto> packLeaderboardsResult = await _leaderboardCache.Get();

                if (packLeaderboardsResult.Failed)
                {
                    CurrentLoadingState = LoadingState.Failed;
                    FailureReason = LoadingFailureReason.ServerUnreachable;
                    return;
                }

                // The navigation command, which needs a purchase check, is resolved only when some
                // exclusion has the NoMembership reason; otherwise Nothing is passed on.
                var iapCommandMaybe = packLeaderboardsResult.Data.Value.Exclusions.Any(x => x.Reason == AlviVel.PackArea.DataTransfer.Dtos.ExclusionType.NoMembership) ? (await GetMembershipNavigationCommand()).ToMaybe() : Maybe<ICommand>.Nothing;

                // ToList forces both lazy iterators here. Conversion, including an
                // ArgumentException for an unconfigured exclusion type, therefore happens before
                // the state is set to Complete.
                Leaderboards = ConvertLeaderboards(packLeaderboardsResult.Data.Value).ToList();
                Exclusions = ConvertExclusions(packLeaderboardsResult.Data.Value.Exclusions, iapCommandMaybe).ToList();
                CurrentLoadingState = LoadingState.Complete;
            }
            finally
            {
                PullToRefreshStrategy.IsPullToRefreshing = false;
            }
        }

        /// <summary>
        /// Lazy iterator that casts each DTO reason to the model ExclusionType by underlying
        /// numeric value and picks a command for each exclusion. An unlisted type throws only when
        /// enumeration reaches it.
        /// </summary>
        private IEnumerable<DogExclusionInfo> ConvertExclusions(IEnumerable<LeaderboardExclusionDto> exclusions, Maybe<ICommand> iapCommand)
        {
            foreach (var leaderboardExclusionDto in exclusions)
            {
                ExclusionType exclusionType = (ExclusionType)leaderboardExclusionDto.Reason;

                // Owners without membership share the command passed in. Low-activity exclusions
                // get a command that opens that dog's profile, and no-data exclusions get a
                // command that calls GetResetFilterCommand.
                ICommand exclusionCommand = exclusionType switch
                {
                    ExclusionType.DogOwnerHasNoMembership => iapCommand.Value,
                    ExclusionType.DogHasLowActivityInPeriod => new BaseCommand(obj => NavigateToDogProfileCommand(leaderboardExclusionDto.DogId)),
                    ExclusionType.NoDataOnTheSelectedPeriod => new BaseCommand(obj => GetResetFilterCommand()),
                    _ => throw new ArgumentException("Exclusion type not configured")
                };

                yield return new DogExclusionInfo(leaderboardExclusionDto.DogName, exclusionType, exclusionCommand);
            }
        }

        /// <summary>
        /// Lazy iterator yielding one LeaderboardModel per leaderboard; Top and Bottom are passed
        /// as deferred Select queries, not lists.
        /// </summary>
        private IEnumerable<LeaderboardModel> ConvertLeaderboards(LeaderboardResponseDto response)
        {
            foreach (var leaderboard in response.Leaderboards)
            {
                // Ranks use n0 group separators, so rank 1234 becomes "1,234" in an English
                // culture. The last flag is true only for a top item ranked 1 that is the user's
                // dog, and it is always false for bottom items.
                var topItems = leaderboard.Top.Select(topItem => new LeaderboardItem(topItem.Photo, $"{topItem.Rank:n0}", topItem.Name, topItem.Value, topItem.IsUsersDog, topItem.IsAverageDog, topItem.Rank == 1 && topItem.IsUsersDog));
                var bottomItems = leaderboard.Bottom.Select(bottomItem => new LeaderboardItem(bottomItem.Photo, $"{bottomItem.Rank:n0}", bottomItem.Name, bottomItem.Value, bottomItem.IsUsersDog, bottomItem.IsAverageDog, false));
                // A count of exactly 1 uses the singular text. Any other count, including 0, is
                // formatted into the plural text, so 2500 gives "2,500" in an English culture.
                yield return new LeaderboardModel(leaderboard.Title, leaderboard.RefreshedAt,
                    leaderboard.NumberOfRecords == 1
                        ? PackResources.NumberOfDogsSingular
                        : string.Format(PackResources.NumberOfDogsPlural, $"{leaderboard.NumberOfRecords:n0}"), topItems, bottomItems);
            }
        }

        public List<DogExclusionInfo> Exclusions
        {
            get => GetField<List<DogExclusionInfo>>();
            set => SetField(value);
        }

        public List<LeaderboardModel> Leaderboards
        {
            get => GetField<List<LeaderboardModel>>();
            set => SetField(value);
        }

        /// <summary>
        /// A failed lookup gives ServerUnreachable. An empty list gives NoMembership and also sets
        /// OpenPPLAdvertCommand, so a join or manage command exists alongside that state. Both
        /// cases return false.
        /// </summary>
        private async Task<bool> CheckMembershipStatus()
        {
            Result<List<DogMembership>> membershipStatus = await _membershipSdkPart.GetDogMemberships();

            if (membershipStatus.Failed)
            {
                CurrentLoadingState = LoadingState.Failed;
                FailureReason = LoadingFailureReason.ServerUnreachable;
                return false;
            }

            if (!membershipStatus.Data.Value.Any())
            {
                OpenPPLAdvertCommand = await GetMembershipNavigationCommand();

                CurrentLoadingState = LoadingState.Failed;
                FailureReason = LoadingFailureReason.NoMembership;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Devices with an active purchase get a command that pushes the manage-subscription modal;
        /// other devices get one that pushes the join-now modal. Each call builds a new command.
        /// </summary>
        private async Task<ICommand> GetMembershipNavigationCommand()
        {
            return await _subscriptionPurchaser.DeviceHasActivePurchase() ? new BaseCommand(OpenManageMembershipPageCommand) : new BaseCommand(OpenJoinNow);
        }

        /// <summary>
        /// Reads IsConnected once; when false it records Failed with PhoneOffline and returns
        /// false.
        /// </summary>
        private bool CheckConnectivity()
        {
            if (!_connectivity.IsConnected)
            {
                CurrentLoadingState = LoadingState.Failed;
                FailureReason = LoadingFailureReason.PhoneOffline;
                return false;
            }

            return true;
        }

        public IPullToRefreshStrategy PullToRefreshStrategy { get; }

        public LoadingState CurrentLoadingState
        {
            get => GetField<LoadingState>();
            set => SetField(value);
        }
        
        public ICommand PullToRefreshCommand { get; }
        public ICommand RetryCommand { get; }

        public ICommand OpenPPLAdvertCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        /// <summary>
        /// Changes the current dog to the excluded one before calling the launcher, whose method
        /// opens the current dog's profile.
        /// </summary>
        private async Task NavigateToDogProfileCommand(Guid dogId)
        {
            _currentDogService.Change(dogId.ToId<Dog>().ToMaybe());
            await _dogProfileLauncher.OpenDogProfileOfCurrentDog();
        }

        private Task GetResetFilterCommand()
        {
            return Task.CompletedTask;
        }

        private async Task OpenManageMembershipPageCommand(object commandArg)
        {
            // The pushed page model's Init is awaited inside the push callback.
            await _modalService.Push<ManageSubscriptionPageModel>(async manageSubscriptionPageModel => await manageSubscriptionPageModel.Init());
        }

        private async Task OpenJoinNow(object commandArg)
        {
            await _modalService.Push<JoinNowPageModel>(async joinNowPageModel => await joinNowPageModel.Init());
        }
    }
}
