/*
 * Runs the last step of pairing a location monitor with a dog. A serial number is first checked
 * locally against its checksum, then sent to the dog monitor service as an attach or a replace
 * request, and the outcome picks the next page to push. Init must run before HandleInput, because
 * `_dog` and `_isReplace` are read by every request and by the error pages. A full success
 * broadcasts the new monitor and a Paired status before the completion page opens. Each known
 * failure maps to its own page, and unknown failures are also logged. Subclasses supply the serial
 * number by calling HandleInput.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Legacy;
using AlviVel.Common.Logging;
using AlviVel.Common.Monitors.Pairing;
using AlviVel.Common.Shared.Monad;
using AlviVel.Maybe;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Haptic;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location
{
    public class AttachGpsPageModel : LocationPairingCancellablePageModel
    {
        readonly IHapticFeedback _hapticFeedback;
        protected readonly IMainThreadInvoker _mainThreadInvoker;
        readonly IValvoLioerialNumberChecksumValidator _valvoLioerialNumberChecksumValidator;
        readonly ILogger _logger;
        readonly IMessenger _messenger;
        readonly IDogMonitorService _dogMonitorService;

        /// <summary>
        /// Set only by Init. It picks Replace over Attach and is passed to the invalid-code and
        /// other-error pages so that a retry repeats the same request kind. It is protected so
        /// subclasses can carry it to the pages they open.
        /// </summary>
        protected bool _isReplace;
        protected Dog _dog;

        public bool Attaching { get => GetField<bool>(); set => SetField(value); }
        public string Title { get => GetField<string>(); set => SetField(value); }
        public string Description { get => GetField<string>(); set => SetField(value); }

        public AttachGpsPageModel(
        IModalService modalService,
        IHapticFeedback hapticFeedback,
        IMainThreadInvoker mainThreadInvoker,
        IValvoLioerialNumberChecksumValidator valvoLioerialNumberChecksumValidator,
        ILogger logger,
        IMessenger messenger,
        IDogMonitorService dogMonitorService) : base(modalService)
        {
            _hapticFeedback = hapticFeedback;
            _mainThreadInvoker = mainThreadInvoker;
            _valvoLioerialNumberChecksumValidator = valvoLioerialNumberChecksumValidator;
            _logger = logger;
            _messenger = messenger;
            _dogMonitorService = dogMonitorService;
        }

        public void Init(Dog dog, bool isReplace)
        {
            _dog = dog;
            _isReplace = isReplace;
        }

        /// <summary>
        /// The haptic success and the pairing title come before validation, so any submitted code
        /// gets feedback, even one that fails the checksum. A code that fails the checksum never
        /// reaches the service.
        /// </summary>
        public async Task HandleInput(string serialNumber)
        {
            _mainThreadInvoker.BeginInvokeOnMainThread(() => _hapticFeedback.NotifySuccess());

            Title = MonitorResources.BluetoothStatusPairing;
            Attaching = true;

            if (!_valvoLioerialNumberChecksumValidator.IsValid(serialNumber))
            {
                // The last argument tells the invalid-code page whether a retry should reopen
                // typed entry or the scanner. It is true only when this instance is the
                // manual-entry subclass.
                await this.PushPageAsync(this.GetPageAsNewInstance(typeof(InvalidCodePageModel)), pm => ((InvalidCodePageModel)pm).Init(_dog, _isReplace, this is ManualEntryAttachCellularMonitorPageModel), false);
            }
            else
            {
                if (_isReplace)
                {
                    await Replace(serialNumber);
                }
                else
                {
                    await Attach(serialNumber);
                }
            }
        }

        async Task Attach(string serialNumber)
        {
            await RePairOrReplace(async () => await _dogMonitorService.Attach(_dog.Id, new LocationPairRequest(serialNumber)));
        }

        async Task Replace(string serialNumber)
        {
            await RePairOrReplace(async () => await _dogMonitorService.Replace(_dog.Id, new LocationPairRequest(serialNumber)));
        }

        /// <summary>
        /// Attach and Replace differ only in the service call, so each passes that call in as a
        /// delegate and both share this handling. A Result that did not succeed is shown as a cloud
        /// connection error. A Result that did succeed is then checked for data, a pair error and a
        /// monitor.
        /// </summary>
        async Task RePairOrReplace(Func<Task<Result<PairResponse>>> pairFunc)
        {
            var result = await pairFunc();

            if (result.Succeeded)
            {
                // Success needs all three: data present, no pair error, and a monitor. For
                // example, data with no error and no monitor fails this test. Because it has no
                // error either, it falls through to UnrecognisedPairError.
                if (result.Data.HasValue && MaybeSomethingNothingHelpers.IsNothing(result.Data.Value.PairResponseError) && result.Data.Value.MaybeDogMonitor.HasValue)
                {
                    _messenger.Send(new LocationPairMessage(result.Data.Value.MaybeDogMonitor));
                    Complete();
                }
                else
                {
                    if (result.Data.HasValue && result.Data.Value.PairResponseError.HasValue)
                    {
                        // Only errors of the RecognisedPairError kind are dispatched by type. Any
                        // other error kind is treated as unrecognised.
                        if (result.Data.Value.PairResponseError.Value.Error is PairError.RecognisedPairError)
                        {
                            // The final `var` pattern catches recognised errors that have no case
                            // of their own. These are logged as recognised but unhandled.
                            await (result.Data.Value.PairResponseError.Value.Error switch
                            {
                                PairError.AttachedThisDog attachedDogError => AttachedThisDog(attachedDogError),
                                PairError.AttachedOtherDog attachedOtherDog => AttachedOtherDog(attachedOtherDog),
                                PairError.AttachedSomeoneElsesDog s => AttachedSomeoneElsesDog(),
                                PairError.InvalidCode _ => InvalidCode(),
                                PairError.UnexpectedServerFailure unexpectedServerFailure => UnexpectedServerFailure(unexpectedServerFailure),
                                var x => UnhandledPairError(result.Data.Value.PairResponseError.Value.Error)
                            });
                        }
                        else
                        {
                            await UnrecognisedPairError();
                        }
                    }
                    else
                    {
                        await UnrecognisedPairError();
                    }
                }
            }
            else
            {
                await CloudConnectionError();
            }
        }

        async Task CloudConnectionError()
        {
            var otherPairErrorPage = this.GetPageAsNewInstance(typeof(OtherPairErrorPageModel));

            await this.PushPageAsync(otherPairErrorPage, pm => ((OtherPairErrorPageModel)pm).Init(_dog, Maybe<string>.Nothing, _isReplace, "COULD NOT CONNECT TO CLOUD"), false);
        }

        async Task UnrecognisedPairError()
        {
            _logger.Log(LogEntry.Error(this, LogData.Create($"Pair Error was unrecognised")));

            await this.PushPageAsync(this.GetPageAsNewInstance(typeof(OtherPairErrorPageModel)), pm => ((OtherPairErrorPageModel)pm).Init(_dog, Maybe<string>.Nothing, _isReplace, "UNRECOGNISED PAIRING ERROR"), false);
        }

        /// <summary>
        /// This method is not async. The push is queued on the main thread and a completed task is
        /// returned at once, so the awaiting switch finishes before navigation takes place.
        /// </summary>
        Task UnhandledPairError(PairError valueError)
        {
            _logger.Log(LogEntry.Error(this, LogData.Create($"Pair Error was recognised, but unhandled", valueError)));
            _mainThreadInvoker.BeginInvokeOnMainThread(() => this.PushPageAsync(this.GetPageAsNewInstance(typeof(OtherPairErrorPageModel)), pm => ((OtherPairErrorPageModel)pm).Init(_dog, Maybe<string>.Nothing, _isReplace, "UNHANDLED PAIRING ERROR"), false));
            return Task.CompletedTask;
        }

        async Task UnexpectedServerFailure(PairError.UnexpectedServerFailure unexpectedServerFailure)
        {
            await this.PushPageAsync(this.GetPageAsNewInstance(typeof(OtherPairErrorPageModel)), pm => ((OtherPairErrorPageModel)pm).Init(_dog, Maybe<string>.Nothing, _isReplace, unexpectedServerFailure.SystemErrorText), false);
        }

        async Task InvalidCode()
        {
            // Passes false for manual mode, so trying again after the server rejects a code opens
            // the scanner, whichever way the code was entered.
            await this.PushPageAsync(this.GetPageAsNewInstance(typeof(InvalidCodePageModel)), pm => ((InvalidCodePageModel)pm).Init(_dog, _isReplace, false), false);
        }

        async Task AttachedSomeoneElsesDog()
        {
            // The privacy alert is pushed with no init callback, so no error details reach it.
            await this.PushPageAsync(this.GetPageAsNewInstance(typeof(PrivacyAlertPageModel)), null, false);
        }

        async Task AttachedOtherDog(PairError.AttachedOtherDog attachedOtherDogError)
        {
            // The this-dog and other-dog cases share one page, and each hands that page its own
            // error object.
            await this.PushPageAsync(this.GetPageAsNewInstance(typeof(AlreadyAttachedPageModel)), pm => ((AlreadyAttachedPageModel)pm).Init(attachedOtherDogError), false);
        }

        async Task AttachedThisDog(PairError.AttachedThisDog attachedThisDogError)
        {
            await this.PushPageAsync(this.GetPageAsNewInstance(typeof(AlreadyAttachedPageModel)), pm => ((AlreadyAttachedPageModel)pm).Init(attachedThisDogError), false);
        }

        /// <summary>
        /// The page instance is created first. The Paired status is then sent, and only after that
        /// is the push queued on the main thread, where it is not awaited. This is called only
        /// after LocationPairMessage has been sent.
        /// </summary>
        void Complete()
        {
            var pairCompletePage = this.GetPageAsNewInstance(typeof(PairCompletePageModel));

            _messenger.Send(new MonitorStatusMessage() { Result = MonitorStatusMessage.Status.Paired });
            _mainThreadInvoker.BeginInvokeOnMainThread(() => this.PushPageAsync(pairCompletePage, pm => ((PairCompletePageModel)pm).Init(_dog.Id), false));
        }
    }
}
