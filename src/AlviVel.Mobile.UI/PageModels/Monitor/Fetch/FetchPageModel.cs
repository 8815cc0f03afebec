/*
 * Runs a modal flow that fetches data from a Bluetooth monitor and routes the outcome to the
 * matching screen state. StartGatekeeperAndFetch listens to gatekeeper status reports, which drive
 * the pre-fetch view, while the gatekeeper decides whether to run Fetch. Fetch hands the result to
 * ProcessFetchResult. Success and upload failures raise OnFetchActionComplete with one of the two
 * injected post-fetch view models. Other errors set view flags, pop the modal or go to the pairing
 * error processor. The cancel commands and the Cancelled branch share _modalPoppedByCancel, so the
 * modal is popped once, not twice.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Extensions;
using AlviVel.Common.Identification;
using AlviVel.Common.Support;
using AlviVel.Maybe;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Monitor.Fetching;
using AlviVel.Mobile.Monitor.Pairing;
using AlviVel.Mobile.Monitor.Result;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Gatekeeper;
using AlviVel.Mobile.UI.Services.Haptic;
using AlviVel.Mobile.UI.Services.Monitors;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.UI.Alerts;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Monitor.Fetch
{
    public class FetchPageModel : BluetoothMonitorPageModel, INonDisruptableModal
    {
        private readonly IFetchService _fetchService;
        private readonly IFetchingGatekeeper _fetchingGatekeeper;
        private readonly IGatekeeperStatusReporter _gatekeeperStatusReporter;
        private readonly DoneFetchViewModel _doneFetchViewModel;
        private readonly PostFetchUploadFailedViewModel _uploadFailedViewModel;
        private readonly IPendingFetchDataService _pendingFetchDataService;
        private readonly IFetchPairingErrorProcessor _fetchPairingErrorProcessor;
        /// <summary>
        /// Set only by CancelAndPopModal and never reset afterwards. Read in the Cancelled branch
        /// to skip a second Pop.
        /// </summary>
        private bool _modalPoppedByCancel;

        /// <summary>
        /// Carries which post-fetch screen to show (Done or UploadFailed) together with its view
        /// model. If nothing is subscribed, raising it does nothing.
        /// </summary>
        public event EventHandler<FetchViewChangedEventArgs> OnFetchActionComplete;

        public FetchPageModel(IFetchService fetchService,
                              IFetchingGatekeeper fetchingGatekeeper,
                              IGatekeeperStatusReporter gatekeeperStatusReporter,
                              IAlertDialogs alertDialogs,
                              IModalService modalService,
                              DoneFetchViewModel doneFetchViewModel,
                              PostFetchUploadFailedViewModel uploadFailedViewModel,
                              IPairService pairService,
                              IHapticFeedback hapticFeedback,
                              IPendingFetchDataService pendingFetchDataService,
                              IFetchPairingErrorProcessor fetchPairingErrorProcessor)
            : base(pairService, alertDialogs, hapticFeedback, modalService)
        {
            _fetchService = fetchService;
            _fetchingGatekeeper = fetchingGatekeeper;
            _gatekeeperStatusReporter = gatekeeperStatusReporter;
            _doneFetchViewModel = doneFetchViewModel;
            _uploadFailedViewModel = uploadFailedViewModel;
            _pendingFetchDataService = pendingFetchDataService;
            _fetchPairingErrorProcessor = fetchPairingErrorProcessor;
            // Both cancel commands stop the fetch and pairing services and then close the modal.
            CancelCommand = new BaseCommand(f => CancelAndPopModal());
            CancelLoadCommand = new BaseCommand(f => CancelAndPopModal());
            // Retries any pending upload, then shows the done or upload-failed screen.
            RetryLaterCommand = new BaseCommand(f => CheckForPendingDataThenCancel());
            // Starts a new fetch directly, without going through the gatekeeper.
            RetryNowCommand = new BaseCommand(f => Fetch());
            // The page starts in the pre-fetch view with no error showing.
            IsInPrefetch = true;
            HasErrorHappened = false;
            IsInFetchFlow = true;
        }

        public ICommand CancelCommand { get; }
        public ICommand RetryNowCommand { get; }
        public ICommand RetryLaterCommand { get; }

        public PrefetchStatus CurrentPrefetchStatus
        {
            get => GetField<PrefetchStatus>();
            set
            {
                SetField(value);
                // The three derived flags read CurrentPrefetchStatus, so bindings are told to
                // re-read them after each change.
                OnPropertyChanged(nameof(PrefetchInProgress));
                OnPropertyChanged(nameof(PrefetchOffline));
                OnPropertyChanged(nameof(PrefetchFailedToCheckServer));
            }
        }

        public bool IsInPrefetch
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public bool HasErrorHappened
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public bool IsInFetchFlow
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public float UploadingStateAnimationProgress
        {
            get => GetField<float>();
            set => SetField(value);
        }

        public bool PrefetchInProgress => CurrentPrefetchStatus == PrefetchStatus.InProgress;
        public bool PrefetchOffline => CurrentPrefetchStatus == PrefetchStatus.PhoneOffline;
        public bool PrefetchFailedToCheckServer => CurrentPrefetchStatus == PrefetchStatus.FailedToCheckServer;

        public ICommand CancelLoadCommand { get; }

        public void Initialise(Dog dog)
        {
            InitialiseDog(dog);
        }

        /// <summary>
        /// Leaving the page stops any fetch or pairing in progress.
        /// </summary>
        public override void OnDisappearing()
        {
            Cancel();
        }

        public async Task StartGatekeeperAndFetch()
        {
            // Subscribing before TryToProceed lets status reports raised during the gate checks
            // update the pre-fetch view. The handler is removed once the gatekeeper call
            // completes.
            _gatekeeperStatusReporter.OnStatusReportChanged += OnStatusReportChanged;

            await _fetchingGatekeeper.TryToProceed(async () =>
            {
                await Fetch();
            }, _gatekeeperStatusReporter);

            _gatekeeperStatusReporter.OnStatusReportChanged -= OnStatusReportChanged;
        }

        private void OnStatusReportChanged(object sender, StatusReportEventArgs e)
        {
            SetViewForPreFetch(e.NewStatus);
        }

        private async Task Fetch()
        {
            IsInFetchFlow = true;
            HasErrorHappened = false;

            // A target id is passed only when a dog is set and it has no monitor. For example, a
            // dog whose Monitor has no value gives its own id. A null dog, or one that already has
            // a monitor, gives a target with no id.
            Maybe<Id<Dog>> target = MaybeBoolean.Then(_dog != null && !_dog.Monitor.HasValue, () => _dog.Id.ToId<Dog>());

            var fetchResult = await _fetchService.Fetch(_statusUpdater, target);

            await ProcessFetchResult(fetchResult);
        }

        private async Task ProcessFetchResult(MonitorResult<Id<Dog>, FetchError> fetchResult)
        {
            if (fetchResult.Succeeded)
            {
                ShowDoneScreen();
                // This branch runs only when Succeeded is true, so a value is expected here.
                var dogId = fetchResult.ValueOrThrow();
                // The done screen is requested before the fetched message is sent.
                _messenger.Send(new BluetoothMonitorFetchedMessage(dogId));
            }
            else
            {
                var error = fetchResult.ErrorOrThrow();

                switch (error)
                {
                    case FetchError.PreLoad _:
                        // Goes back to the pre-fetch view and shows the server-check failure.
                        SetViewForPreFetch(PrefetchStatus.FailedToCheckServer);
                        break;
                    case FetchError.Upload _:
                        ShowUploadFailedScreen();
                        break;
                    // A cancelled fetch closes the modal, unless the cancel command already
                    // closed it, and leaves no error state behind.
                    case FetchError.Cancelled _:
                        if (!_modalPoppedByCancel)
                        {
                            await _modalService.Pop(true);
                        }
                        break;
                    // These errors leave the fetch flow and show the error state. The retry
                    // commands clear both flags again.
                    case FetchError.Timeout _:
                    case FetchError.Fatal _:
                        IsInFetchFlow = false;
                        HasErrorHappened = true;
                        break;
                    default:
                        // Any other error goes to the pairing error processor together with the
                        // current dog. The processor gets a callback that forwards title, message
                        // and address to PromptUserToForcePair.
                        await _fetchPairingErrorProcessor.ProcessFetchError(error,
                            (title, message, address) =>
                            {
                                return PromptUserToForcePair(title, message, address);
                            }, _dog);
                        break;
                }
            }
        }

        public void SetViewForPreFetch(PrefetchStatus newStatus)
        {
            // This setter also raises change notifications for the three derived pre-fetch flags.
            CurrentPrefetchStatus = newStatus;

            // Relies on the enum order: every status declared before ChecksPassed (in progress,
            // phone offline, failed to check the server) keeps the pre-fetch view showing it.
            IsInPrefetch = newStatus < PrefetchStatus.ChecksPassed;
        }

        private async Task CheckForPendingDataThenCancel()
        {
            // Checks for pending data before the flags are reset, so the error view stays up while
            // the check runs.
            var hasPendingFetchData = await _pendingFetchDataService.HasPendingFetchData();

            // Clears the error state and returns to the fetch flow before any upload starts.
            HasErrorHappened = false;
            IsInFetchFlow = true;

            if (hasPendingFetchData)
            {
                // Switches the view into its uploading state while the retry runs.
                IsUploadingData = true;
                ModalTitleState = SynchronousFetchUploadResources.Uploading;

                MonitorResult uploadResult = await _pendingFetchDataService.Retry();

                // A failed retry shows the upload-failed screen and stops. With no pending data,
                // or after a successful retry, the done screen follows.
                if (uploadResult.Failed)
                {
                    ShowUploadFailedScreen();
                    return;
                }
            }

            ShowDoneScreen();
        }

        private void ShowDoneScreen()
        {
            ShowPostFetchScreen(PostFetchFlowState.Done, _doneFetchViewModel);
        }

        private void ShowUploadFailedScreen()
        {
            ShowPostFetchScreen(PostFetchFlowState.UploadFailed, _uploadFailedViewModel);
        }

        private void ShowPostFetchScreen(PostFetchFlowState state, PostFetchViewModel viewModel)
        {
            OnFetchActionComplete?.Invoke(this, new FetchViewChangedEventArgs(state, viewModel));
        }

        private async Task CancelAndPopModal()
        {
            // The flag is set before Cancel, so a Cancelled result handled afterwards skips its
            // own Pop.
            _modalPoppedByCancel = true;
            Cancel();
            await _modalService.Pop(true);
        }

        public void Cancel()
        {
            // Stops both the fetch and the pairing operations. Called from OnDisappearing and from
            // CancelAndPopModal.
            _fetchService.Cancel();
            _pairService.Cancel();
        }
    }
}
