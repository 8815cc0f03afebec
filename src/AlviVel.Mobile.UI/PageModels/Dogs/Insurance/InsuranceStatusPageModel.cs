/*
 * Drives the insurance tab for the currently selected dog. A load checks connectivity and region
 * access, then loads the dog through _sdk.Domain and asks the insurance API for the dog's status.
 * That status goes to the matching one of five child view models. Loads start from OnAppearing,
 * from Reload through the retry command, from pull-to-refresh, and from dog changes, which count
 * only once the page has appeared. CurrentLoadingState and FailureReason carry the outcome of each
 * load. A ShowQuoteMessage pushes the quote result page, seeded with the loaded dog, PartnerInfo
 * and the last NoPolicy status.
 */
using AlviVel.Common.Shared.Extensions;
using AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus;
using static AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus.InvalidDog;
using static AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus.Policy;
using static AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus.Policy.Detailed;
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;
using AlviVel.Mobile.Connections.API.Insurance;
using AlviVel.Mobile.ContentRestriction.Location;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Messaging.Navigation;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Mobile.UI.Services.UI.PullToRefresh;
using AlviVel.Mobile.UI.ViewModels.Insurance.MainTab;
using AlviVel.Mobile.UI.ViewModels.Insurance.MainTab.PolicyStatus;
using AlviVel.Sdk;
using AlviVel.Xamvvm.Core;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Maybe;
using PartnerInfo = AlviVel.InsuranceService.DataTransfer.Dtos.PartnerInfo;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Insurance
{
    public class InsuranceStatusPageModel : AlviVelPageModel, IInsuranceStatusPageModel, IPerformantTabChild
    {
        public bool IsPullToRefreshing
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        /// <summary>
        /// Set to Loading by OnAppearing, OnDisappearing, Reload, dog changes and OpenQuotePage.
        /// Only the early checks in TryLoadPage and GetInsuranceStatus move it to Failed or
        /// Complete.
        /// </summary>
        public LoadingState CurrentLoadingState
        {
            get => GetField<LoadingState>();
            set => SetField(value);
        }

        public LoadingFailureReason FailureReason
        {
            get => GetField<LoadingFailureReason>();
            set => SetField(value);
        }

        public InsuranceStatus InsuranceStatus
        {
            get => GetField<InsuranceStatus>();
            set => SetField(value);
        }

        /// <summary>
        /// Holds the last status that was NoPolicy and is passed to the quote page. Later loads
        /// with another status do not clear it.
        /// </summary>
        public NoPolicy NoPolicy
        {
            get => GetField<NoPolicy>();
            set => SetField(value);
        }

        /// <summary>
        /// Taken from a recognised status and kept across loads whose status is not recognised.
        /// Both the disclaimer modal and the quote page read it.
        /// </summary>
        public PartnerInfo PartnerInfo
        {
            get => GetField<PartnerInfo>();
            set => SetField(value);
        }

        /// <summary>
        /// Set only for recognised statuses: the excluded-breed, too-young or too-old description,
        /// and an empty string for any other recognised status.
        /// </summary>
        public string InvalidDogDescription
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public ICommand RetryCommand { get; }

        public ICommand OpenDisclaimerCommand { get; }

        public ICommand PullToRefreshCommand { get; }

        public ICommand FindOutMoreCommand { get; }

        public ICommand ContactUsCommand { get; }

        public IPullToRefreshStrategy PullToRefreshStrategy { get; }

        public IAdvertisementViewModel AdvertisementViewModel { get; }

        public IPolicyActiveViewModel PolicyActiveViewModel { get; }

        public INonPolicyHolderViewModel NonPolicyHolderViewModel { get; }

        public ITechnicalProblemViewModel TechnicalProblemViewModel { get; }

        public IPolicyInactiveViewModel PolicyInactiveViewModel { get; }

        /// <summary>
        /// Replaced with a newly resolved instance each time OpenQuotePage runs.
        /// </summary>
        public IQuoteResultPageModel QuoteResultPageModel { get; set; }

        private readonly IValvoLiodk _sdk;
        private readonly IConnectivity _connectivity;
        private readonly IModalService _modalService;

        private readonly IInsuranceClientApi _insuranceClientApi;
        private readonly ICurrentChanger<Dog> _currentDogService;
        private readonly IRegionRestrictionService _restrictionService;
        private readonly IOpenUrlService _openUrlService;

        /// <summary>
        /// Replaced at the start of each TryLoadPage. It is initialised here so the first dog
        /// change has a source to cancel.
        /// </summary>
        private CancellationTokenSource _dogChangedCancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// True while OpenQuotePage is pushing the quote page, so OnAppearing skips reloading
        /// during that time.
        /// </summary>
        private bool _isLoadingQuotePage;
        /// <summary>
        /// The last dog loaded. TryLoadPage asks for a status only after this has a value, which is
        /// why InitialiseViewModel can read Value directly.
        /// </summary>
        private Maybe<Dog> _currentDogMaybe = Maybe<Dog>.Nothing;
        /// <summary>
        /// Dog changes are ignored until the first OnAppearing, which does the initial load itself.
        /// </summary>
        private bool _hasAppeared;

        public InsuranceStatusPageModel(IValvoLiodk sdk,
            IConnectivity connectivity,
            IModalService modalService,
            IOpenUrlService openUrlService,
            ICurrentChanger<Dog> currentDogService,
            IInsuranceClientApi insuranceClientApi,
            IRegionRestrictionService restrictionService,
            IPullToRefreshStrategy pullToRefreshStrategy,
            IAdvertisementViewModel advertisementViewModel,
            IPolicyActiveViewModel policyActiveViewModel,
            INonPolicyHolderViewModel nonPolicyHolderViewModel,
            ITechnicalProblemViewModel technicalProblemViewModel,
            IPolicyInactiveViewModel policyInactiveViewModel,
            IQuoteResultPageModel quoteResultPageModel)
        {
            _sdk = sdk;
            _connectivity = connectivity;
            _modalService = modalService;
            _openUrlService = openUrlService;

            _currentDogService = currentDogService;
            _insuranceClientApi = insuranceClientApi;
            _restrictionService = restrictionService;
            QuoteResultPageModel = quoteResultPageModel;
            PullToRefreshStrategy = pullToRefreshStrategy;

            AdvertisementViewModel = advertisementViewModel;
            PolicyActiveViewModel = policyActiveViewModel;
            NonPolicyHolderViewModel = nonPolicyHolderViewModel;
            TechnicalProblemViewModel = technicalProblemViewModel;
            PolicyInactiveViewModel = policyInactiveViewModel;

            _isLoadingQuotePage = false;
            _hasAppeared = false;


            RetryCommand = new BaseCommand(_ => Reload());
            PullToRefreshCommand = new BaseCommand(ExecutePullToRefreshCommand);

            FindOutMoreCommand = new BaseCommand(_ => FindOutMore());
            OpenDisclaimerCommand = new BaseCommand(_ => OpenDisclaimerModal());
            ContactUsCommand = new BaseCommand(_ => ContactUs());


            _currentDogService.Register(this, HandleCurrentDogChanged);

            // The handler awaits the push, so the message handler's work ends only when
            // OpenQuotePage returns.
            _messenger.Subscribe<ShowQuoteMessage>(this, async (_, message) => { await OpenQuotePage(); });
        }

        public override async void OnAppearing()
        {
            _hasAppeared = true;
            CurrentLoadingState = LoadingState.Loading;

            // The status is not reloaded while the quote page flow is running, and the state then
            // stays at Loading.
            if (!_isLoadingQuotePage)
            {
                await TryLoadPage();
            }

            // Because of the await above, base.OnAppearing runs only after the load has finished.
            base.OnAppearing();
        }

        public override void OnDisappearing()
        {
            // Resetting here means the next appearance starts from Loading, not from the previous
            // outcome.
            CurrentLoadingState = LoadingState.Loading;
        }

        public async Task Reload()
        {
            CurrentLoadingState = LoadingState.Loading;

            // The half-second pause keeps the Loading state in place briefly before retrying.
            // Reload is also handed to the inactive-policy view model as a callback.
            await Task.Delay(500);

            await TryLoadPage();
        }

        private async Task HandleCurrentDogChanged(Maybe<Id<Dog>> currentDogId)
        {
            if (_hasAppeared)
            {
                // Cancelling the running load means a slow response for the previous dog cannot
                // overwrite the result for this one.
                _dogChangedCancellationTokenSource?.Cancel();
                CurrentLoadingState = LoadingState.Loading;
                // Only a dog that is found replaces _currentDogMaybe. TryLoadPage then reads the
                // current id again and loads the dog itself.
                await currentDogId.Do(async dogId =>
                {
                    Maybe<Dog> newLocalDog = await _sdk.Domain.Get<Dog>(dogId.AsGuid);
                    if (newLocalDog.HasValue) _currentDogMaybe = newLocalDog;
                });

                await TryLoadPage();
            }
        }

        private async Task ExecutePullToRefreshCommand(object arg)
        {
            // Unlike the other entry points, this does not set Loading first. It only toggles the
            // refresh indicator around the load.
            IsPullToRefreshing = true;

            await TryLoadPage();

            IsPullToRefreshing = false;
        }

        public async Task OpenQuotePage()
        {
            _isLoadingQuotePage = true;
            CurrentLoadingState = LoadingState.Loading;

            // A new quote model is resolved on every open, replacing the one from the constructor
            // or from an earlier open.
            QuoteResultPageModel = StaticServiceProvider.GetRequiredService<IQuoteResultPageModel>();
            // Init runs only when a dog has been loaded.
            await _currentDogMaybe.Do(async (dog) => { await QuoteResultPageModel.Init(dog, PartnerInfo, NoPolicy); });

            IBasePage<QuoteResultPageModel> page = this.GetPageAsNewInstance(QuoteResultPageModel as QuoteResultPageModel);
            await this.PushPageAsync(page);

            // Cleared only after PushPageAsync has completed.
            _isLoadingQuotePage = false;
        }

        public async Task TryLoadPage()
        {
            // A fresh token source is created on every load. HandleCurrentDogChanged cancels the
            // previous one, and a cancelled load discards its results after each await.
            _dogChangedCancellationTokenSource = new CancellationTokenSource();
            // The token is copied to a local so that replacing the field during a later load does
            // not affect this load's checks.
            CancellationToken cancellationToken = _dogChangedCancellationTokenSource.Token;

            // Connectivity is checked before region access. An offline phone therefore reports
            // PhoneOffline even where the region is also unsupported.
            if (!_connectivity.IsConnected)
            {
                FailureReason = LoadingFailureReason.PhoneOffline;
                CurrentLoadingState = LoadingState.Failed;
                return;
            }

            if (!_restrictionService.AllowsAccess())
            {
                CurrentLoadingState = LoadingState.Failed;
                FailureReason = LoadingFailureReason.LocationNotSupported;
                return;
            }

            // When no dog is current, the lambda does not run and CurrentLoadingState stays as the
            // caller left it.
            await _currentDogService.Current.Do(async currentDogId =>
            {
                Maybe<Dog> dogMaybe = await GetDog(currentDogId.ToMaybe());
                if (cancellationToken.IsCancellationRequested) return;
                _currentDogMaybe = dogMaybe;
                // A current id whose dog cannot be loaded clears the selection, and the load ends
                // without fetching a status.
                if (dogMaybe.IsNothing())
                {
                    _currentDogService.Change(Maybe<Id<Dog>>.Nothing);
                    return;
                }

                // Besides returning the status, GetInsuranceStatus sets CurrentLoadingState to
                // Complete or Failed.
                InsuranceStatus insuranceStatus = await GetInsuranceStatus(_currentDogMaybe.Value.Id, cancellationToken);
                if (cancellationToken.IsCancellationRequested) return;
                InsuranceStatus = insuranceStatus;
                // PartnerInfo and InvalidDogDescription change only for recognised statuses.
                // Otherwise they keep their previous values.
                if (InsuranceStatus is RecognisedInsuranceStatus recognisedDog)
                {
                    PartnerInfo = recognisedDog.PartnerInfo;

                    InvalidDogDescription = InsuranceStatus switch
                    {
                        ExcludedBreed excludedBreed => excludedBreed.InvalidDogDescription,
                        TooYoung tooYoung => tooYoung.InvalidDogDescription,
                        TooOld tooOld => tooOld.InvalidDogDescription,
                        _ => string.Empty
                    };
                }

                // Also called with the UnrecognisedInsuranceStatus fallback, which none of the
                // cases in InitialiseViewModel names, so no child view model is initialised for
                // it.
                await InitialiseViewModel();
            });
        }

        private Task InitialiseViewModel()
        {
            // _currentDogMaybe has a value here, because TryLoadPage returns before this point
            // when no dog is loaded. Statuses without a case fall through and nothing is
            // initialised.
            switch (InsuranceStatus)
            {
                case NoPolicy noPolicy:
                    AdvertisementViewModel.Init(_currentDogMaybe.Value, noPolicy);
                    // Stored for OpenQuotePage, which passes it on to the quote model.
                    NoPolicy = noPolicy;
                    break;
                case ActivePolicy activePolicy:
                    PolicyActiveViewModel.Init(_currentDogMaybe.Value, activePolicy);
                    break;
                case NonPolicyHolder nonPolicyHolder:
                    NonPolicyHolderViewModel.Init(_currentDogMaybe.Value, nonPolicyHolder);
                    break;
                case TechnicalError technicalError:
                    TechnicalProblemViewModel.Init(_currentDogMaybe.Value, technicalError);
                    break;
                case InactivePolicy policyInactive:
                    PolicyInactiveViewModel.Init(_currentDogMaybe.Value, policyInactive, Reload);
                    break;
            }

            // All work is synchronous, so a completed task is returned.
            return Task.CompletedTask;
        }

        public async Task<InsuranceStatus> GetInsuranceStatus(Guid dogId, CancellationToken cancellationToken = default)
        {
            var insuranceStatusResult = await _insuranceClientApi.GetInsuranceStatus(dogId);
            // A cancelled call returns the fallback without touching the loading state, leaving
            // that to the load that replaced it.
            if (cancellationToken.IsCancellationRequested) return new UnrecognisedInsuranceStatus();

            // An API failure marks the page Failed with ServerUnreachable, and the fallback status
            // is returned.
            if (insuranceStatusResult.Failed)
            {
                FailureReason = LoadingFailureReason.ServerUnreachable;
                CurrentLoadingState = LoadingState.Failed;
                return new UnrecognisedInsuranceStatus();
            }

            CurrentLoadingState = LoadingState.Complete;
            // Data.Value is read only on this success path.
            return insuranceStatusResult.Data.Value.InsuranceStatus;
        }

        /// <summary>
        /// An empty id gives Nothing without any lookup.
        /// </summary>
        private async Task<Maybe<Dog>> GetDog(Maybe<Id<Dog>> dogId) => dogId.HasValue
            ? await _sdk.Domain.Get<Dog>(dogId.Value.AsGuid)
            : Maybe<Dog>.Nothing;

        private async Task FindOutMore()
        {
            await _openUrlService.InsuranceFindOutMore();
        }

        private async Task ContactUs()
        {
            await _openUrlService.ContactUs();
        }

        private async Task OpenDisclaimerModal()
        {
            // The modal receives the PartnerInfo from the most recent recognised status.
            await _modalService.Push<InsuranceProviderDisclaimerPageModel>(pm => pm.Init(PartnerInfo), true);
        }
    }
}
