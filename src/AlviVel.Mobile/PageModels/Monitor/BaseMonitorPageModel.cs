/*
 * Pairs, re-pairs, erases and syncs a Bluetooth monitor for a dog, and turns each outcome into
 * messages, dialogs and further attempts. Each start method checks its dog and the _inProgress
 * guard, checks Bluetooth capability, then awaits one operation on a lazily built
 * AlviVelMonitorBLE and hands the result to ProcessMonitorResult. That method sends
 * MonitorResultMessage updates and may prompt the user. For statuses that don't end the flow, and
 * unless _isCancelled is set, it calls the matching start method again, so retries form a chain of
 * nested awaits. Cancel stops the BLE operation, marks the flow cancelled and pops the page on the
 * main thread. Subclasses expose _inProgress as their busy property.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.Facades.Dogs;
using AlviVel.Mobile.Facades.Monitor;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Monitor;
using AlviVel.Mobile.Monitor.CTBluetooth;
using AlviVel.Mobile.PageModels.Dogs.Header;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Bluetooth;
using AlviVel.Mobile.Services.Connectivity;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Utilities;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Monitor
{
    public class BaseMonitorPageModel : AlviVelPageModel
    {
        protected readonly IMessenger _messenger;
        protected readonly IApplicationState _state;
        private readonly ITimeNow _timeNow;
        /// <summary>
        /// Busy flag that blocks overlapping operations. Each start method sets it before the BLE
        /// call and clears it afterwards. ProcessMonitorResult also clears it before a retry, so
        /// the nested start call passes its guard.
        /// </summary>
        protected bool _inProgress;
        /// <summary>
        /// Set by every cancel path and by a failed capability check, and reset to false by each
        /// start. While it is true, ProcessMonitorResult skips its prompts and stops the retry
        /// chain.
        /// </summary>
        protected bool _isCancelled;
        protected bool _syncSuccess;
        /// <summary>
        /// Built on the first read of Value, by an operation or by a cancel. Until then no BLE
        /// monitor or its resolved services exist.
        /// </summary>
        private readonly Lazy<AlviVelMonitorBLE> _bleMonitor;
        private readonly ICTBluetoothProvider _bluetoothProvider;
        private readonly DogSelectorPageModel _dogSelectorPageModel;
        /// <summary>
        /// Only StartPairing reads this, to stop pairing while offline. Unlike the other
        /// dependencies, it is stored without a null check.
        /// </summary>
        private readonly IConnectivity _connectivity;

        /// <summary>
        /// Resolves every dependency from AlviVelIoC and chains to the injecting constructor.
        /// </summary>
        public BaseMonitorPageModel() : this(AlviVelIoC.Resolve<IAlviVelDatabase>(), AlviVelIoC.Resolve<ICTBluetoothProvider>(),
            AlviVelIoC.Resolve<IMessenger>(), AlviVelIoC.Resolve<IApplicationState>(), 
            AlviVelIoC.Resolve<ITimeNow>(), AlviVelIoC.Resolve<DogSelectorPageModel>(), AlviVelIoC.Resolve<IConnectivity>())
        {
        }

        /// <summary>
        /// Throws ArgumentNullException for a null provider, messenger, state, clock or dog
        /// selector. The database is used only inside the lazy monitor factory.
        /// </summary>
        public BaseMonitorPageModel(IAlviVelDatabase database, ICTBluetoothProvider bluetoothProvider, IMessenger messenger,
            IApplicationState state,
            ITimeNow timeNow, DogSelectorPageModel dogSelectorPageModel, IConnectivity connectivity)
        {
            _bluetoothProvider = bluetoothProvider ?? throw new ArgumentNullException(nameof(bluetoothProvider));
            _messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
            _state = state ?? throw new ArgumentNullException(nameof(state));
            _timeNow = timeNow ?? throw new ArgumentNullException(nameof(timeNow));
            _dogSelectorPageModel = dogSelectorPageModel ?? throw new ArgumentNullException(nameof(dogSelectorPageModel));
            _connectivity = connectivity;

            // Starts with the attach title; Init can switch it to the replace title.
            SetPairTitle(false);

            CancelCommand = BaseCommand.FromAction(f => Cancel());
            NeedAlviVelCommand = BaseCommand.FromAction(a => NeedAlviVelMonitor());

            // The provider's Adapter and the other services are read or resolved when Value is
            // first read, not when the page model is constructed.
            _bleMonitor = new Lazy<AlviVelMonitorBLE>(() => new AlviVelMonitorBLE(
                _bluetoothProvider.Adapter,
                AlviVelIoC.Resolve<IAlviVelApiService>(),
                AlviVelIoC.Resolve<IApplicationState>(),
                database,
                AlviVelIoC.Resolve<IMessenger>(),
                AlviVelIoC.Resolve<AlviVel.Common.Logging.ILogger>(),
                AlviVelIoC.Resolve<IDogFacade>(),
                AlviVelIoC.Resolve<IMonitorFacade>(),
                AlviVelIoC.Resolve<ITimeNow>()
            ));
        }

        /// <summary>
        /// Called after construction. IsModal decides which pop Cancel uses, and FromHistoryBar
        /// picks the trigger sent in result messages.
        /// </summary>
        public void Init(bool isModal, bool isReplace, bool fromHistoryBar)
        {
            IsModal = isModal;
            SetPairTitle(isReplace);
            FromHistoryBar = fromHistoryBar;
        }

        /// <summary>
        /// Erases the dog's pairing. It does nothing for a null dog or while another operation
        /// runs. If the capability check fails, it only marks the flow cancelled and sends no
        /// result message and does no navigation.
        /// </summary>
        public async Task RemovePairing(Dog dog)
        {
            if (dog == null || _inProgress)
            {
                return;
            }

            Dog = dog;

            IsReplaceAlviVel = false;

            if (await CheckForBluetoothCapability())
            {
                _isCancelled = false;
                _inProgress = true;
                // ProcessMonitorResult may call RemovePairing again for a retry before this await
                // returns. The nested call runs to its end first, and this frame then clears the
                // busy flag.
                var result = await _bleMonitor.Value.ErasePairing(dog);
                await ProcessMonitorResult(result);
                _inProgress = false;
            }
            else
            {
                _isCancelled = true;
            }
        }

        public void CancelRemovePairing()
        {
            CancelSyncingOrPairing();
        }

        /// <summary>
        /// Unlike the other start methods, this one needs network connectivity. When offline it
        /// shows an alert and then calls Cancel, which also pops the page.
        /// </summary>
        public async Task StartPairing(Dog dog)
        {
            if (dog == null || _inProgress)
            {
                return;
            }

            if (!_connectivity.IsConnected)
            {
                await Dialogs.DisplayAlert(CommonResources.OfflineCheckTitle, CommonResources.OfflineCheckContent, CommonResources.NavigationContinue);
                Cancel();
                return;
            }

            Dog = dog;

            IsReplaceAlviVel = false;

            if (await CheckForBluetoothCapability())
            {
                _isCancelled = false;
                _inProgress = true;
                var result = await _bleMonitor.Value.Pair(dog);
                await ProcessMonitorResult(result);

                _inProgress = false;
            }
            else
            {
                _isCancelled = true;
            }
        }

        /// <summary>
        /// Same flow as StartPairing but calls RePair and sets IsReplaceAlviVel, with no
        /// connectivity check. ProcessMonitorResult routes here after the user confirms taking over
        /// an already paired monitor.
        /// </summary>
        public async Task StartRePairing(Dog dog)
        {
            if (dog == null || _inProgress)
            {
                return;
            }

            Dog = dog;

            IsReplaceAlviVel = true;

            if (await CheckForBluetoothCapability())
            {
                _isCancelled = false;
                _inProgress = true;
                var result = await _bleMonitor.Value.RePair(dog);
                await ProcessMonitorResult(result);

                _inProgress = false;
            }
            else
            {
                _isCancelled = true;
            }
        }

        public void CancelPairing()
        {
            CancelSyncingOrPairing();
        }

        /// <summary>
        /// Takes no dog, so there is no null check; on success ProcessMonitorResult sets Dog from
        /// the result.
        /// </summary>
        public async Task StartSyncing()
        {
            if (_inProgress)
            {
                return;
            }

            IsReplaceAlviVel = false;

            if (await CheckForBluetoothCapability())
            {
                _isCancelled = false;
                _inProgress = true;
                // Reset to false at the start of each sync.
                _syncSuccess = false;

                var outcome = await _bleMonitor.Value.Sync();

                await ProcessMonitorResult(outcome);

                _inProgress = false;
            }
            else
            {
                _isCancelled = true;
            }
        }

        public void CancelSyncing()
        {
            CancelSyncingOrPairing();
        }

        /// <summary>
        /// Shared by all three cancel entry points. Reading Value creates the BLE monitor if no
        /// operation has run yet, and then its Cancel is called.
        /// </summary>
        private void CancelSyncingOrPairing()
        {
            _bleMonitor?.Value?.Cancel();
            _isCancelled = true;
        }

        public void SetPairTitle(bool isReplace)
        {
            PairAlviVelTitle = isReplace
                ? MonitorResources.PairPageReplaceTitle
                : MonitorResources.PairPageAttachTitle;
        }

        /// <summary>
        /// Maps one monitor result to messages, dialogs and the next step. The result's runtime
        /// type sets the operation: MonitorPairResult supplies the owner reference and hard-pair
        /// flag, MonitorSyncResult marks a sync, and MonitorEraseResult marks an erase. RePaired
        /// and Success always end the flow. Any other status falls through to the retry step at the
        /// end.
        /// </summary>
        protected async Task ProcessMonitorResult(BaseMonitorResult outcome)
        {
            // Stays empty for sync and erase results, so the owner-specific dialog texts below are
            // used only after a pair result.
            var owner = "";
            var isHardPair = false;

            var isSync = outcome as MonitorSyncResult != null;
            var isErase = outcome as MonitorEraseResult != null;

            var pairResult = outcome as MonitorPairResult;
            if (pairResult != null)
            {
                owner = pairResult.PairedMonitorRef;
                isHardPair = pairResult.IsHardPair;
                Dog = outcome.Dog;
            }

            if (isErase)
            {
                Dog = outcome.Dog;
            }

            switch (outcome.Result)
            {
                // Reports Synced for a sync result and Paired otherwise, then Cancel closes the
                // page. The message carries the current Dog property; only pair and erase results
                // updated it above.
                case BaseMonitorResult.Status.RePaired:
                    _messenger.Send(new MonitorResultMessage()
                    {
                        Dog = Dog,
                        From = FromHistoryBar
                            ? MonitorResultMessage.Trigger.HistoryBar
                            : MonitorResultMessage.Trigger.Default,
                        Result = isSync
                            ? MonitorResultMessage.Status.Synced
                            : MonitorResultMessage.Status.Paired
                    });

                    Cancel();
                    return;
                // The status is checked in the order pair, erase, sync, so a later match replaces
                // an earlier one. It stays Unknown when none of them match.
                case BaseMonitorResult.Status.Success:
                    Dog = outcome.Dog;

                    var resultStatus = MonitorResultMessage.Status.Unknown;

                    if (pairResult != null)
                    {
                        resultStatus = MonitorResultMessage.Status.Paired;
                    }

                    if (isErase)
                    {
                        resultStatus = MonitorResultMessage.Status.Erased;
                    }

                    if (isSync)
                    {
                        resultStatus = MonitorResultMessage.Status.Synced;

                        // A failure while logging the trace event is logged and swallowed, so a
                        // successful sync still sends its message and closes the page. The cast
                        // cannot be null here because isSync was true.
                        try
                        {
                            var syncResult = outcome as MonitorSyncResult;

                            var activityTotal = syncResult.FetchActivityBlocksTotal;
                            var stepTotal = syncResult.FetchStepBlocksTotal;

                            await TraceEventHelper.LogSyncEvent(Dog, _timeNow, activityTotal, stepTotal);
                        }
                        catch (Exception ex)
                        {
                            L.Log(LogEntry.Error(this, LogData.Create(ex,
                                "Problem logging sync event using monitor sync result")));
                        }
                    }

                    _messenger.Send(new MonitorResultMessage()
                    {
                        Dog = outcome.Dog,
                        From = FromHistoryBar
                            ? MonitorResultMessage.Trigger.HistoryBar
                            : MonitorResultMessage.Trigger.Default,
                        Result = resultStatus
                    });

                    // Because HasMembership is set to false here, the check below takes the else
                    // branch and Cancel closes the page.
                    HasMembership = false;

                    if (HasMembership)
                    {
                        var points = 0;

                        _messenger.Send(new MonitorStatusMessage()
                        {
                            Result = MonitorStatusMessage.Status.CalculatingPoints,
                            PointsEarned = points
                        });
                    }
                    else
                    {
                        Cancel();
                    }

                    // Cancel queued its pop on the main thread; this method returns after 1500 ms,
                    // and the return skips the retry step.
                    await Task.Delay(1500);
                    return;
                // Asks whether to take over a monitor paired to one of the user's dogs. An empty
                // owner or the fixed unknown-owner marker selects the generic prompt; otherwise
                // the owner is named. On confirmation, isHardPair sends the retry to
                // StartRePairing.
                case BaseMonitorResult.Status.AlreadyPairedMyDog:

                    if (_isCancelled == false)
                    {
                        bool confirmToProceed = false;

                        if (string.IsNullOrEmpty(owner) || owner == "__________UNKNOWN__________")
                        {
                            confirmToProceed = await Dialogs.DisplayConfirmationPrompt(
                                MonitorResources.PairPageAttachNonUserOwnedDogTitle,
                                string.Format(MonitorResources.PairPageAttachNonUserOwnedDogDescription, Dog?.Name));
                        }
                        else
                        {
                            confirmToProceed = await Dialogs.DisplayConfirmationPrompt(
                                MonitorResources.PairPageAttachUserOwnedDogTitle,
                                string.Format(MonitorResources.PairPageAttachUserOwnedDogDescription, owner, Dog?.Name));
                        }

                        if (!confirmToProceed)
                        {
                            Cancel();
                            return;
                        }

                        // Cleared so the StartRePairing call at the end passes its _inProgress
                        // guard.
                        _inProgress = false;
                        isHardPair = true;
                    }

                    break;
                // Same confirm-then-hard-pair flow as above, using a yes/no alert. The text names
                // the owner only when an owner is known.
                case BaseMonitorResult.Status.AlreadyPairedOtherDog:

                    if (_isCancelled == false)
                    {
                        var content = string.Format(MonitorResources.PairPageRePairConfirmOtherDog, Dog?.Name);

                        if (!string.IsNullOrEmpty(owner) && owner != "__________UNKNOWN__________")
                        {
                            content = string.Format(MonitorResources.PairPageRePairConfirmOtherDogName,
                                owner, Dog?.Name);
                        }

                        var confirm = await Dialogs.DisplayAlert(
                            MonitorResources.PairPageAlreadyAttachedTitle,
                            content, CommonResources.DialogYes, CommonResources.DialogNo);

                        if (!confirm)
                        {
                            Cancel();
                            return;
                        }

                        _inProgress = false;
                        isHardPair = true;
                    }
                    break;
                // Waiting, like NotFound below, only pauses 1500 ms on Android and clears the busy
                // flag. The retry step then starts the same operation again, and this repeats
                // until another status arrives or a cancel ends it.
                case BaseMonitorResult.Status.Waiting:

                    if (PlatformHelper.IsAndroid)
                    {
                        await Task.Delay(1500);
                    }

                    _inProgress = false;
                    break;
                case BaseMonitorResult.Status.NotFound:

                    if (PlatformHelper.IsAndroid)
                    {
                        await Task.Delay(1500);
                    }

                    _inProgress = false;
                    break;
                // Sends an Error message, then shows an alert with OK and Help. A true result (OK)
                // falls through to the retry step. A false result (Help) opens sync or pairing
                // help and stops without a retry.
                case BaseMonitorResult.Status.TimeOut:
                case BaseMonitorResult.Status.Failure:

                    if (_isCancelled == false)
                    {
                        _messenger.Send(new MonitorResultMessage()
                        {
                            Result = MonitorResultMessage.Status.Error
                        });

                        var isTryAgain = await Dialogs.DisplayAlert(
                            outcome.Result == BaseMonitorResult.Status.TimeOut
                                ? MonitorResources.ErrorTimeoutTitle
                                : MonitorResources.ErrorTitle,
                            !isSync ? MonitorResources.ErrorPairContent : MonitorResources.ErrorSyncContent,
                            CommonResources.DialogOk,
                            CommonResources.DialogHelp);

                        _inProgress = false;

                        if (!isTryAgain)
                        {
                            if (isSync)
                            {
                                HelpWithSyncing();
                            }
                            else
                            {
                                HelpWithPairing();
                            }

                            return;
                        }
                    }

                    break;
                // A true result (Retry) falls through to the retry step; a false result (Help)
                // always opens sync help, whatever the operation.
                case BaseMonitorResult.Status.LinkedToAnotherDog:

                    if (_isCancelled == false)
                    {
                        var isTryAgain = await Dialogs.DisplayAlert(MonitorResources.SyncPageFailureTitle,
                            MonitorResources.SyncPageFailureLinkedOtherDog, CommonResources.DialogRetry,
                            CommonResources.DialogHelp);

                        _inProgress = false;

                        if (!isTryAgain)
                        {
                            HelpWithSyncing();
                            return;
                        }
                    }

                    break;
                // Switches Dog to the dog selector's current selection and asks about it, with
                // text chosen by whether that dog already has a monitor. Clearing isSync makes a
                // confirmed retry pair that dog, or erase it for an erase result, instead of
                // syncing again.
                case BaseMonitorResult.Status.NotOwner:

                    if (_isCancelled == false)
                    {
                        var dog = _dogSelectorPageModel.SelectedDog;
                        Dog = dog;

                        var content = dog.Monitor != null
                            ? MonitorResources.SyncPageNewAlviVelAttachedMonitor
                            : MonitorResources.SyncPageNewAlviVelNoMonitor;

                        var newDog = await Dialogs.DisplayConfirmationPrompt(
                            MonitorResources.SyncPageNewAlviVelTitle,
                            content);

                        _inProgress = false;
                        isSync = false;

                        if (!newDog)
                        {
                            Cancel();
                            return;
                        }
                    }

                    break;
            }

            // A cancel during a dialog or the BLE call ends the chain here.
            if (_isCancelled)
            {
                return;
            }

            // Retries go through the public start methods, so their guards and capability checks
            // run again. Erase takes priority, then sync, then hard pair; otherwise a normal pair
            // follows.
            if (isErase)
            {
                await RemovePairing(Dog);
            }
            else if (isSync)
            {
                await StartSyncing();
            }
            else if (isHardPair)
            {
                await StartRePairing(Dog);
            }
            else
            {
                await StartPairing(Dog);
            }
        }

        /// <summary>
        /// Stops the BLE operation, then on the main thread sends Cancelled and pops the page,
        /// modal or not depending on IsModal. Exceptions from sending or popping are swallowed, so
        /// a failed pop ends quietly.
        /// </summary>
        public void Cancel()
        {
            CancelSyncingOrPairing();

            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    _messenger?.Send(new MonitorResultMessage
                        {Result = MonitorResultMessage.Status.Cancelled});
                    await Task.Delay(234); //wait for double tap
                    try
                    {
                        if (IsModal)
                        {
                            await this.PopModalPageAsync();
                        }
                        else
                        {
                            await this.PopPageAsync();
                        }
                    }
                    catch
                    {
                    }
                }
                catch
                {
                }
            });
        }

        public ICommand NeedAlviVelCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public bool IsModal { get; set; }

        public bool FromHistoryBar { get; set; }

        private void NeedAlviVelMonitor()
        {
            OpenUrlHelper.NeedAAlviVelMonitor();
        }

        private void HelpWithSyncing()
        {
            OpenUrlHelper.ValvoLioyncHelp();
        }

        private void HelpWithPairing()
        {
            OpenUrlHelper.AlviVelPairHelp();
        }

        /// <summary>
        /// Reports adapter state to listeners on every call. The Android permission result,
        /// availability and enabled state together decide the outcome.
        /// </summary>
        public async Task<bool> CheckForBluetoothCapability()
        {
            // The permission request runs first, so on Android its prompt can appear before the
            // adapter is checked.
            var hasPermission = await CheckForAndroidPermissions();

            var isAvail = _bluetoothProvider.IsBluetoothAvailable;

            L.Log(LogLevel.Info, this, $"Bluetooth available? {isAvail}");

            var isOn = _bluetoothProvider.IsBluetoothEnabled;

            L.Log(LogLevel.Info, this, $"Bluetooth enabled? {isOn}");

            _messenger.Send(new BluetoothAdapterMessage( isAvail, isOn));

            // Non-short-circuit AND; all values are already read, so the result is the same as
            // &&.
            return hasPermission & isOn & isAvail;
        }

        /// <summary>
        /// Set by the start methods and replaced from results. Every retry targets this dog.
        /// </summary>
        public Dog Dog
        {
            get => GetField<Dog>();
            set => SetField(value);
        }

        /// <summary>
        /// True after StartRePairing begins and false after any other start method begins.
        /// </summary>
        public bool IsReplaceAlviVel
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public string PairAlviVelTitle
        {
            get => GetField<string>();
            set => SetField(value);
        }

        /// <summary>
        /// Returns true on non-Android platforms. On Android it requests Location permission and
        /// logs a warning with the user's email when the permission is not granted.
        /// </summary>
        public async Task<bool> CheckForAndroidPermissions()
        {
            if (!PlatformHelper.IsAndroid)
            {
                return true;
            }

            var hasPermission = await RequestPermission(Permission.Location);

            if (!hasPermission)
            {
                L.Log(LogLevel.Warn, this,
                    $"User {_state.Email} has not granted Location permission on Android");
            }

            return hasPermission;
        }

        /// <summary>
        /// Bindable, but ProcessMonitorResult sets it to false on every success.
        /// </summary>
        public bool HasMembership
        {
            get => GetField<bool>();
            set => SetField(value);
        }
    }
}
