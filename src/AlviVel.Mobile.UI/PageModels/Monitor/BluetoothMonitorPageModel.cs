/*
 * Base page model for a Bluetooth monitor pairing modal. It turns pairing status reports into
 * bindable UI state and runs the retry and cancel dialogs around a pair attempt. The pair service
 * reports progress through a StatusUpdater that calls back into UpdateStatus, which sets the
 * title, the progress flags and whether the user may cancel. RunPair wraps any pair call: success
 * closes the modal, and a failure is handed to a caller-supplied handler. ForcePair is one such
 * call, and it retries until it succeeds or the user cancels after a fatal error. Subclasses must
 * call InitialiseDog before pairing, because _dog is passed to the pair service.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Support;
using AlviVel.Mobile.Monitor.Pairing;
using AlviVel.Mobile.Monitor.Status;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Haptic;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.UI.Alerts;
using StatusUpdater = AlviVel.Mobile.Monitor.Status.StatusUpdater;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.PageModels.Monitor
{
    public abstract class BluetoothMonitorPageModel : AlviVelPageModel
    {
        protected readonly IPairService _pairService;
        protected readonly IAlertDialogs _dialog;
        protected readonly IHapticFeedback _hapticFeedback;
        protected readonly IModalService _modalService;
        protected readonly IStatusUpdater _statusUpdater;
        /// <summary>
        /// Set only through InitialiseDog and read by ForcePair, so it must be assigned before any
        /// force pair starts.
        /// </summary>
        protected Dog _dog;
        
        public BluetoothMonitorPageModel(IPairService pairService, IAlertDialogs alertDialogs, IHapticFeedback hapticFeedback, IModalService modalService)
        {
            _pairService = pairService;
            _dialog = alertDialogs;
            _hapticFeedback = hapticFeedback;
            _modalService = modalService;
            // The pair service reports progress through this updater, which routes every status
            // into UpdateStatus below.
            _statusUpdater = new StatusUpdater(UpdateStatus);
            MonitorUserCommand = MonitorUserCommand.Click;
            IsUploadingData = false;
            IsTransferringData = false;
            IsCancellable = true;
        }

        protected void InitialiseDog(Dog dog)
        {
            _dog = dog;
        }

        public string ModalTitleState
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public MonitorUserCommand MonitorUserCommand
        {
            get => GetField<MonitorUserCommand>();
            set => SetField(value);
        }
        
        public bool AnimateAwaitingClickLottie
        {
            get => GetField<bool>();
            set => SetField(value);
        }
        
        public bool IsTransferringData
        {
            get => GetField<bool>();
            set => SetField(value);
        }
        
        public bool IsUploadingData
        {
            get => GetField<bool>();
            set => SetField(value);
        }
        
        public bool ShowCommandText
        {
            get => GetField<bool>();
            set => SetField(value);
        }
        
        public bool IsCancellable
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        /// <summary>
        /// Asks the user to click again, then force-pairs _dog with the given address through
        /// RunPair. A different-monitor or timeout error shows an alert and calls ForcePair again,
        /// with no retry limit. A fatal error offers Retry or Cancel, where Retry re-enters
        /// ForcePair and Cancel closes the modal. Any other error type throws.
        /// </summary>
        protected async Task ForcePair(IeeeAddress target)
        {
            MonitorUserCommand = MonitorUserCommand.ClickAgain;

            await RunPair(
                () => _pairService.ForcePair(_statusUpdater, _dog, target), 
                async pairError =>
                {
                    switch (pairError)
                    {
                        case ForcePairError.DifferentMonitor _:
                            await _dialog.DisplayAlert(MonitorResources.ForcePairDifferentMonitorTitle, MonitorResources.ForcePairDifferentMonitorDescription, CommonResources.DialogOk);
                            await ForcePair(target);
                            break;
                        case ForcePairError.Timeout _:
                            await AlertUserOfTimeout();
                            await ForcePair(target);
                            break;
                        case ForcePairError.Fatal _:
                            await PromptUserToRetry(() => ForcePair(target));
                            break;
                        default:
                            throw new Exception($"Unhandled force pair error: {pairError.GetType()}");
                    }
                }
            );
        }

        /// <summary>
        /// An empty Maybe means the pair succeeded, and a present value is the error to handle.
        /// TError lets each caller use its own error type.
        /// </summary>
        protected async Task RunPair<TError>(Func<Task<Maybe<TError>>> pair, Func<TError, Task> errorHandler)
        {
            // Resets the UI to the scanning state before the attempt starts, so a retry begins
            // from Searching whatever state the last attempt ended in.
            UpdateStatus(Status.Searching);
            var maybePairError = await pair();
            // UpdateStatus turns IsCancellable off for Fetching, FinishingUp, Uploading and Error.
            // This re-enables cancelling once the attempt has ended, whatever status it reported
            // last.
            IsCancellable = true;
            
            if (!maybePairError.HasValue)
            {
                // Success closes the modal without calling the error handler.
                await _modalService.Pop(true);
                return;
            }

            var pairError = maybePairError.Value;
            await errorHandler(pairError);
        }

        /// <summary>
        /// Offers Attach or Cancel for an address. Attach starts ForcePair on that address, and
        /// Cancel closes the modal.
        /// </summary>
        protected async Task PromptUserToForcePair(string title, string description, IeeeAddress ieeeAddress)
        {
            var forcePair = await _dialog.DisplayAlert(title, description, MonitorResources.Attach, CommonResources.DialogCancel);
            
            if (forcePair)
            {
                await ForcePair(ieeeAddress);
            }
            else
            {
                await _modalService.Pop(true);
            }
        }

        /// <summary>
        /// Shows the generic error dialog. Retry awaits the given task, and Cancel closes the
        /// modal.
        /// </summary>
        protected async Task PromptUserToRetry(Func<Task> retryTask)
        {
            var retry = await _dialog.DisplayAlert(MonitorResources.GenericErrorTitle, MonitorResources.GenericErrorDescription, CommonResources.DialogRetry, CommonResources.DialogCancel);
            if (retry)
            {
                await retryTask();
            }
            else
            {
                await _modalService.Pop(true);
            }
        }
        
        protected async Task AlertUserOfTimeout()
        {
            await _dialog.DisplayAlert(MonitorResources.TimeoutErrorTitle, MonitorResources.TimeoutErrorDescription, CommonResources.DialogOk);
        }
        
        /// <summary>
        /// Maps a reported status onto the bound properties. Pairing, Fetching, FinishingUp and
        /// Prefetching leave the transfer, upload and command-text flags unchanged. IsUploadingData
        /// is cleared only by Error, so once set by Uploading it stays true through later Searching
        /// reports. Only Connecting triggers the success haptic.
        /// </summary>
        private void UpdateStatus(Status monitorStatus)
        {
            ModalTitleState = StatusToTitle(monitorStatus);
            switch (monitorStatus)
            {
                case Status.Searching:
                    ShowCommandText = true;
                    IsTransferringData = false;
                    break;
                case Status.Connecting:
                    IsTransferringData = true;
                    ShowCommandText = false;
                    _hapticFeedback.NotifySuccess();
                    break;
                case Status.Uploading:
                    IsTransferringData = false;
                    IsUploadingData = true;
                    ShowCommandText = false;
                    break;
                case Status.Error:
                    IsTransferringData = false;
                    IsUploadingData = false;
                    break;
            }

            // The awaiting-click animation runs for every status except Prefetching.
            AnimateAwaitingClickLottie = monitorStatus != Status.Prefetching;

            // Cancelling is blocked while data is fetched, finished or uploaded and after an
            // error. For example, Pairing leaves it true and Uploading makes it false.
            IsCancellable = monitorStatus != Status.Fetching &&
                            monitorStatus != Status.FinishingUp &&
                            monitorStatus != Status.Uploading &&
                            monitorStatus != Status.Error;
        }

        /// <summary>
        /// Every Status value not listed here throws, so a new status needs a title entry before it
        /// is reported.
        /// </summary>
        private string StatusToTitle(Status monitorStatus)
        {
            return monitorStatus switch
            {
                Status.Prefetching => GatekeeperResources.ServerCheckHeading,
                Status.Searching => MonitorResources.BluetoothStatusScanning,
                Status.Connecting => MonitorResources.BluetoothStatusConnecting,
                Status.Pairing => MonitorResources.BluetoothStatusPairing,
                Status.Fetching => MonitorResources.BluetoothStatusSyncing,
                Status.FinishingUp => MonitorResources.BluetoothStatusDisconnecting,
                Status.Uploading => SynchronousFetchUploadResources.Uploading,
                Status.Error => MonitorResources.BluetoothStatusError,
                _ => throw new ArgumentOutOfRangeException($"Unhandled monitor status: {monitorStatus}")
            };
        }
    }
}
