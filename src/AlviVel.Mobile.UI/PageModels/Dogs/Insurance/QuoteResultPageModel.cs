/*
 * Shows an insurance quote result for a dog. Init stores the dog, partner info and rating factors,
 * then TryLoadPage requests a quote package and hands the response to one of three child view
 * models, pushing an information-check modal on success. Loading state and failure reason are
 * bound properties, set when the phone is offline or the request fails; Retry reloads.
 * Disappearing, app resume and, after the first appearance, a current-dog change all lead to
 * popping to root, unless a learn-more modal, buy flow, disclaimer or information check is open.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Shared.Monad;
using AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus;
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;
using AlviVel.Mobile.Connections.API.Insurance;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Mobile.UI.ViewModels.Insurance.MainTab;
using AlviVel.Xamvvm.Core;
using System;
using System.Windows.Input;
using System.Threading.Tasks;
using PartnerInfo = AlviVel.InsuranceService.DataTransfer.Dtos.PartnerInfo;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Insurance
{
    
    public class QuoteResultPageModel : AlviVelPageModel, IQuoteResultPageModel, IPerformantTabChild
    {
        private readonly IInsuranceClientApi _insuranceClientApi;
        private readonly IMainThreadInvoker _mainThreadInvoker;
        private readonly IConnectivity _connectivity;
        private readonly IModalService _modalService;

        private Dog _dog;
        /// <summary>
        /// Comes from Init's NoPolicy status and is handed to both the quote package view model and
        /// the information check; it keeps its earlier value when the status or its factors are
        /// null.
        /// </summary>
        private DisplayableRatingFactors _displayableRatingFactors;
        /// <summary>
        /// False until the first OnAppearing; later appearances mark loading Complete, and dog
        /// changes before the first appearance are ignored.
        /// </summary>
        private bool _hasAppeared;
        /// <summary>
        /// Set before the disclaimer is pushed and cleared on the next OnAppearing, so the
        /// disappearance caused by the modal does not pop this page.
        /// </summary>
        private bool _isDisclaimerOpen;
        
        public QuoteResultPageModel(
            IInsuranceClientApi insuranceClientApi,
            IQuotePackageViewModel quotePackageViewModel,
            IDeclinedToQuoteViewModel declinedToQuoteViewModel,
            IUnableToQuoteViewModel unableToQuoteViewModel,
            IMessenger messenger,
            IConnectivity connectivity,
            IModalService modalService,
            ICurrentChanger<Dog> currentDogService,
            IMainThreadInvoker mainThreadInvoker)
        {
            QuotePackageViewModel = quotePackageViewModel;
            DeclinedToQuoteViewModel = declinedToQuoteViewModel;
            UnableToQuoteViewModel = unableToQuoteViewModel;
            _insuranceClientApi = insuranceClientApi;
            _mainThreadInvoker = mainThreadInvoker;
            _connectivity = connectivity;
            _modalService = modalService;

            RetryCommand = new BaseCommand(async o => await Retry());
            OpenDisclaimerCommand = new BaseCommand(async o => await OpenDisclaimer());
            
            // Resume messages and current-dog changes can each trigger CheckIfPopRequired.
            messenger.Subscribe<AppLifecycleMessage>(this, async (subscriber, message) => await HandleAppLifecyleMessage(message));
            currentDogService.Register(this, HandleCurrentDogChanged);

            // Starts in Loading; TryLoadPage moves it to Complete or Failed.
            CurrentLoadingState = LoadingState.Loading;
            _hasAppeared = false;
        }

        private async Task OpenDisclaimer()
        {
            _isDisclaimerOpen = true;
            await _modalService.Push<InsuranceProviderDisclaimerPageModel>(pm => pm.Init(PartnerInfo));
        }
        
        public override async void OnAppearing()
        {
            base.OnAppearing();

            // Coming back after the information check cancelled the quote, or after a buy flow
            // that cancelled it, pops to root instead of showing the result.
            if (CancelQuoteFromInformationCheck || (QuotePackageViewModel.IsBuyFlowOpen && QuotePackageViewModel.CancelQuote))
            {
                await Pop();
            }
            else if (_hasAppeared)
            {
                // OnDisappearing set Loading, so returning from a modal restores Complete.
                CurrentLoadingState = LoadingState.Complete;
            }

            _hasAppeared = true;
            QuotePackageViewModel.IsLearnMoreModalOpen = false;
            QuotePackageViewModel.IsBuyFlowOpen = false;
            _isDisclaimerOpen = false;

            // The offline check runs last, so it overrides the Complete set above.
            if (!_connectivity.IsConnected)
            {
                CurrentLoadingState = LoadingState.Failed;
                FailureReason = LoadingFailureReason.PhoneOffline;
            }
        }
        
        private async Task Retry()
        {
            CurrentLoadingState = LoadingState.Loading;
            // Stays in Loading for half a second before reloading.
            await Task.Delay(500);
            await TryLoadPage();
        }

        private async Task HandleAppLifecyleMessage(AppLifecycleMessage message)
        {
            if (message.Result == AppLifecycleMessage.Status.Resumed)
            {
                await CheckIfPopRequired();
            }
        }
        
        /// <summary>
        /// The new id in arg is not read; any change after the first appearance leads to the pop
        /// check.
        /// </summary>
        private async Task HandleCurrentDogChanged(AlviVel.Maybe.Maybe<Common.Identification.Id<Dog>> arg)
        {
            if (_hasAppeared)
            {
                await CheckIfPopRequired();
            }
        }

        public override async void OnDisappearing()
        {
            CurrentLoadingState = LoadingState.Loading;
            // base.OnDisappearing runs only after the pop check completes.
            await CheckIfPopRequired();
            
            base.OnDisappearing();
        }

        private async Task CheckIfPopRequired()
        {
            // An open modal or flow means the page disappeared because it was navigated into, so
            // the page stays on the stack.
            if (QuotePackageViewModel.IsLearnMoreModalOpen || QuotePackageViewModel.IsBuyFlowOpen || _isDisclaimerOpen
                || IsInformationCheckOpen)
            {
                return;
            }

            await Pop();
        }

        private async Task Pop()
        {
            // Goes through the main-thread invoker because this can be reached from messenger and
            // current-dog callbacks as well as lifecycle methods.
            await _mainThreadInvoker.InvokeOnMainThreadAsync(async () =>
            {
                await this.PopPagesToRootAsync(false, false);
            });
        }

        public async Task Init(Dog dog, PartnerInfo partnerInfo, NoPolicy noPolicyStatus)
        {
            _dog = dog;
            PartnerInfo = partnerInfo;
            
            if (noPolicyStatus?.RatingFactors != null) 
                _displayableRatingFactors = noPolicyStatus.RatingFactors;

            await TryLoadPage();
        }

        private async Task TryLoadPage()
        {
            // Marks failure without calling the API; QuoteResponse keeps any previous value.
            if (!_connectivity.IsConnected)
            {
                FailureReason = LoadingFailureReason.PhoneOffline;
                CurrentLoadingState = LoadingState.Failed;
                
                return;
            }
            
            QuoteResponse = await GetQuoteResponse();
            switch (QuoteResponse)
            {
                case SuccessfulQuotePackage successfulQuotePackage:
                    QuotePackageViewModel.Init(_dog, this, successfulQuotePackage, _displayableRatingFactors);
                    // Set before the push so the disappearance caused by the modal does not pop
                    // this page.
                    IsInformationCheckOpen = true;
                    await _modalService.Push<InformationCheckPageModel>(pm => pm.Init(
                            _dog, 
                            this, 
                            _displayableRatingFactors, 
                            successfulQuotePackage));

                    break;
                // The unable and declined cases only initialise their view model; any other
                // response type matches no case.
                case UnableToQuote _:
                    UnableToQuoteViewModel.Init(_dog);
                    break;
                case DeclinedToQuote _:
                    DeclinedToQuoteViewModel.Init(_dog);
                    break;
            }
        }

        private async Task<QuoteResponse> GetQuoteResponse()
        {
            Result<DogQuoteResponse> quoteResult = await _insuranceClientApi
                .RequestQuotePackage(_dog.Id);

            // A failed call or empty data becomes a local UnableToQuote, so TryLoadPage
            // initialises the unable-to-quote view model while the state shows Failed with
            // ServerUnreachable.
            if (quoteResult.Failed || !quoteResult.Data.HasValue)
            {
                FailureReason = LoadingFailureReason.ServerUnreachable;
                CurrentLoadingState = LoadingState.Failed;
                return new UnableToQuote();
            }

            // Set before TryLoadPage pushes the information check.
            CurrentLoadingState = LoadingState.Complete;
            return quoteResult.Data.Value.QuoteResponse;
        }

        public PartnerInfo PartnerInfo
        {
            get => GetField<PartnerInfo>();
            set => SetField(value);
        }

        public QuoteResponse QuoteResponse
        {
            get => GetField<QuoteResponse>();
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

        /// <summary>
        /// While true, CheckIfPopRequired never pops; TryLoadPage sets it before pushing the
        /// information check.
        /// </summary>
        public bool IsInformationCheckOpen { get; set; }
        /// <summary>
        /// Only read in this class; OnAppearing pops to root when it is true.
        /// </summary>
        public bool CancelQuoteFromInformationCheck { get; set; }
        public IQuotePackageViewModel QuotePackageViewModel { get; }
        public IDeclinedToQuoteViewModel DeclinedToQuoteViewModel { get; }
        public IUnableToQuoteViewModel UnableToQuoteViewModel { get; }
        public ICommand RetryCommand { get; }
        public ICommand OpenDisclaimerCommand { get; }
    }
}
