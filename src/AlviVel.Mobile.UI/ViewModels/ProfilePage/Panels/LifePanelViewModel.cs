/*
 * Builds the view models behind a dog's profile panels: one chooses which membership-status view
 * model to show, and one tracks the dog's attached monitor and its battery state. When
 * UpdateForDog runs, the life panel fetches the dog's membership and the device's active store
 * purchase, and branches on the membership's origin to produce a MembershipStatus view model. The
 * monitor panel fetches the dog's monitor, shows battery details for location monitors and
 * subscribes to live updates, whose callbacks refresh the battery fields. Messenger messages and
 * user commands re-run these fetches or open pairing and settings modals. Both panels keep the
 * last dog they were given in _dog, and their commands and Refresh use that stored dog.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Async;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Time;
using AlviVel.Mobile.Connections.API.InAppPurchase;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models.Purchasing;
using AlviVel.Mobile.Purchasing.InAppPurchase;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.UI;
using AlviVel.Mobile.UI.Services.UI.Alerts;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Mobile.Utilities.Exceptions;
using AlviVel.Sdk.Parts;
using AlviVel.Xamvvm.Core;
using AlviVel.Common.Life;
using AlviVel.Maybe;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Services.Profile;
using Dog = AlviVel.Mobile.Models.Dog;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels
{
    /// <summary>
    /// MembershipStatus is replaced with a new view model on each load, so anything bound to the
    /// previous one has to rebind to the new one.
    /// </summary>
    public class LifePanelViewModel : ProfilePanelViewModel, ILifePanelViewModel
    {
        private readonly IMembershipSdkPart _membershipSdkPart;
        /// <summary>
        /// Used to read the device's active store purchase, and also handed to
        /// OtherDeviceSubscriptionViewModel.
        /// </summary>
        private readonly ISubscriptionPurchaser _purchaser;
        private readonly ILocalisedDateTimeProvider _localisedDateTimeProvider;
        private readonly ISubscriptionPlanApi _subscriptionPlanApi;
        private readonly IAlertDialogs _alertDialogs;
        private readonly IModalService _modalService;
        private readonly IMessenger _messenger;

        public LifePanelViewModel(IMembershipSdkPart membershipSdkPart, ISubscriptionPurchaser purchaser,
            ILocalisedDateTimeProvider localisedDateTimeProvider, ISubscriptionPlanApi subscriptionPlanApi,
            IAlertDialogs alertDialogs, IProfileComponentService profileComponentService,
            IModalService modalService, IMessenger messenger) : base(profileComponentService)
        {
            _membershipSdkPart = membershipSdkPart;
            _purchaser = purchaser;
            _localisedDateTimeProvider = localisedDateTimeProvider;
            _subscriptionPlanApi = subscriptionPlanApi;
            _alertDialogs = alertDialogs;
            _modalService = modalService;
            _messenger = messenger;
        }

        private Dog _dog;

        /// <summary>
        /// The dog is stored before the load so that Refresh can repeat it; dog.Id is read without
        /// a null check, so a null dog throws here.
        /// </summary>
        protected override async Task UpdateForDog(Dog dog)
        {
            _dog = dog;
            MembershipStatus = await LoadMembershipStatus(new Id<Dog>(dog.Id));
        }

        public override string AutomationId => "AlviVelLifePanel";

        /// <summary>
        /// The membership result is checked in a fixed order. A failed fetch gives an error view;
        /// an empty membership gives NoMembershipViewModel. App-origin memberships are split by
        /// purchase matching, and web, insurance and any other origin each map to their own view
        /// model.
        /// </summary>
        private async Task<MembershipStatusBaseViewModel> LoadMembershipStatus(Id<Dog> dogId)
        {
            var maybeMembershipResult = await _membershipSdkPart.GetMembership(new Id<AlviVel.Common.Domain.Dog>(dogId.AsGuid));

            // Awaited after the membership call and before its failure check, so the purchase
            // lookup still runs when the membership fetch has failed.
            var validPurchases = await _purchaser.GetActivePurchase();

            if (maybeMembershipResult.Failed)
                return new ErrorStatusViewModel($"membership download failure", _openUrlService);

            // Data.Value wraps a second optional value; a successful fetch with an empty inner
            // value means the dog has no membership, not that the fetch failed.
            if (!maybeMembershipResult.Data.Value.HasValue)
                return new NoMembershipViewModel(_modalService, validPurchases.HasValue, (DogProfilePageModel) Parent);

            var membership = maybeMembershipResult.Data.Value.Value;

            switch (membership.Origin)
            {
                case MembershipOrigin.App appOrigin:
                    // Example: transaction id "A1" with an active purchase whose OrderId is "A1"
                    // gives the this-device view. Transaction id "A1" against "B2", or no active
                    // purchase at all, falls through to the plan lookup.
                    if (validPurchases.HasValue && SubscriptionIsCurrentAccount(appOrigin.TransactionId, validPurchases.Value))
                        return new ThisDeviceSubscriptionViewModel(_localisedDateTimeProvider, _modalService, membership, _openUrlService, (DogProfilePageModel) Parent);
                    
                    // Reached only for app memberships bought through a purchase other than the
                    // one active on this device; the plan supplies the platform the other device
                    // purchased on.
                    var subscriptionPlanResult = await _subscriptionPlanApi.GetSubscriptionPlanForOrderId(appOrigin.TransactionId);

                    if (subscriptionPlanResult.Failed)
                        return new ErrorStatusViewModel($"subscription plan failure", _openUrlService);

                    var platform = subscriptionPlanResult.Data.Value.Platform;

                    return new OtherDeviceSubscriptionViewModel(membership, _localisedDateTimeProvider, platform,
                        _purchaser, this, _alertDialogs, _openUrlService);
                
                // The discard patterns match on the origin's type alone; the membership itself
                // supplies the data.
                case MembershipOrigin.Web _:
                    return new WebMembershipViewModel(_localisedDateTimeProvider, membership, _openUrlService, (DogProfilePageModel) Parent);
                
                case MembershipOrigin.Insurance _:
                    return new InsuranceMembershipViewModel(_localisedDateTimeProvider, membership.StartedOn, _openUrlService);
                
                // Covers any origin type not matched above; it reuses the insurance view's
                // constructor shape and shows only the start date.
                default:
                    return new UnrecognisedMembershipViewModel(_localisedDateTimeProvider, membership.StartedOn, _openUrlService);
            }
        }

        /// <summary>
        /// Ordinal, case-sensitive string equality: the two ids must match exactly.
        /// </summary>
        private static bool SubscriptionIsCurrentAccount(string transactionId, Purchase activePurchase)
        {
            return activePurchase.OrderId == transactionId;
        }

        public MembershipStatusBaseViewModel MembershipStatus
        {
            get => GetField<MembershipStatusBaseViewModel>();
            set => SetField(value);
        }

        /// <summary>
        /// Needs UpdateForDog to have stored a dog first; with _dog still null, the reload throws
        /// on dog.Id.
        /// </summary>
        public async Task Refresh()
        {
            await UpdateForDog(_dog);
        }
    }

    /// <summary>
    /// The two observer interfaces let the location subscriber call back into this panel with live
    /// monitor updates and subscription acknowledgements.
    /// </summary>
    public class MonitorPanelViewModel : ProfilePanelViewModel, IMonitorPanelViewModel, ISignalRConnectedPanel, AlviVel.Mobile.Connections.API.Location.SignalR.Observer.IAlviVelGpsObserver.LiveUpdate,
        AlviVel.Mobile.Connections.API.Location.SignalR.Observer.IAlviVelGpsObserver.SubscriptionAcknowledged
    {
        private readonly AlviVel.Mobile.Connections.API.Location.SignalR.ILocationSubscriber _locationSubscriber;
        private readonly AlviVel.Mobile.UI.Services.Haptic.IChargingHapticFeedbackService _chargingHapticFeedbackService;
        private readonly AlviVel.Mobile.Caching.IDogMonitorService _dogMonitorService;
        private readonly AlviVel.Mobile.Messaging.IMessenger _messenger;
        private readonly IConnectivity _connectivity;
        private readonly IAlertDialogs _dialogs;
        private readonly AlviVel.Common.Logging.ILogger _logger;
        private readonly IModalService _modalService;
        private readonly IOpenUrlService _openUrlService;

        public MonitorPanelViewModel(AlviVel.Mobile.Connections.API.Location.SignalR.ILocationSubscriber locationSubscriber,
            AlviVel.Mobile.UI.Services.Haptic.IChargingHapticFeedbackService chargingHapticFeedbackService,
            AlviVel.Mobile.Caching.IDogMonitorService dogMonitorService, IConnectivity connectivity, IAlertDialogs dialogs,
            AlviVel.Common.Logging.ILogger logger, IModalService modalService, IProfileComponentService profileComponentService,
            IOpenUrlService openUrlService, IMessenger messenger) : base(profileComponentService)
        {
            _locationSubscriber = locationSubscriber;
            _chargingHapticFeedbackService = chargingHapticFeedbackService;
            _dogMonitorService = dogMonitorService;
            _connectivity = connectivity;
            _dialogs = dialogs;
            _logger = logger;
            _modalService = modalService;
            _messenger = messenger;
            _openUrlService = openUrlService;
            // Both subscriptions are keyed on this instance, and each handler re-runs UpdateForDog
            // with the stored dog when its message qualifies.
            _messenger.Subscribe<MonitorStatusMessage>(this,
                async (o, m) => await HandleMonitorMessage(m));
            
            _messenger.Subscribe<BluetoothMonitorResultMessage>(this,
                async (o, m) => await HandleBluetoothMonitorResultMessage(m));

            // Attach and Replace share one pairing path that differs only in its replacing flag.
            // Each then marks the parent page as waiting for refresh.
            DetachCommand = new BaseCommand(t => DetachAlviVelMonitor());
            AttachCommand = new BaseCommand(t => AttachAlviVel());
            ReplaceCommand = new BaseCommand(t => ReplaceAlviVel());
            AdjustSettingsCommand = new BaseCommand(t => OpenAdjustSettingsModal());
            NeedAlviVelMonitorCommand = new BaseCommand(t => GetAAlviVel());
        }

        /// <summary>
        /// Forces a fresh monitor fetch so the settings page starts from current data. Only a
        /// location monitor opens the page; other monitor types, or no monitor, do nothing.
        /// </summary>
        private async Task OpenAdjustSettingsModal()
        {
            await TryGetMonitor(_dog.Id, true);

            await MaybeDogMonitor.Do(async (dogMonitor) =>
            {
                switch (dogMonitor.Monitor)
                {
                    case AlviVel.Common.Monitors.LocationMonitor locationMonitor:
                        await _modalService.Push<Mobile.UI.PageModels.Dogs.Location.AlviVelGpsSettingsPageModel>(
                            pm => pm.Init(_dog.Id, locationMonitor));
                        break;
                }
            });
        }

        private async Task AttachAlviVel()
        {
            await AttachAlviVelMonitor();

            // Runs even when the pairing modal was skipped because the device is offline.
            Parent.SetWaitingForRefresh();
        }

        private async Task ReplaceAlviVel()
        {
            await ReplaceAlviVelMonitor();

            Parent.SetWaitingForRefresh();
        }

        private async Task GetAAlviVel()
        {
            await _openUrlService.DogProfileNeedAAlviVelMonitor();
        }

        public async Task Unsubscribe()
        {
            await _locationSubscriber.Unsubscribe(this);
        }

        /// <summary>
        /// Only Active and Ready trigger a reload; any other status is ignored.
        /// </summary>
        private async Task HandleMonitorMessage(MonitorStatusMessage monitorStatusMessage)
        {
            if (monitorStatusMessage.Result == MonitorStatusMessage.Status.Active ||
                monitorStatusMessage.Result == MonitorStatusMessage.Status.Ready)
            {
                await UpdateForDog(_dog);
            }
        }
        
        private async Task HandleBluetoothMonitorResultMessage(BluetoothMonitorResultMessage bluetoothMonitorResultMessage)
        {
            // MonitorDetached is ignored here, including the one this class sends from its own
            // detach path. After a detach, the cleared state is set directly instead of being
            // reloaded.
            if (bluetoothMonitorResultMessage.Result == BluetoothMonitorResultMessage.Status.MonitorAttached)
            {
                await UpdateForDog(_dog);
            }
        }
        
        private async Task AttachAlviVelMonitor()
        {
            await ConfigureAndPushPairModal(replacing: false);
        }

        private async Task ReplaceAlviVelMonitor()
        {
            await ConfigureAndPushPairModal(replacing: true);
        }

        /// <summary>
        /// Offline, this returns silently without any alert. The replacing flag is passed through
        /// to the pairing page's Initialise.
        /// </summary>
        private async Task ConfigureAndPushPairModal(bool replacing)
        {
            if (!_connectivity.IsConnected) return;

            var dog = MapToDomainDog(_dog);

            await _modalService.Push<AlviVel.Mobile.UI.PageModels.Monitor.Pair.PairSelectionPageModel>(pageModel =>
            {
                pageModel.Initialise(dog, replacing);
            });
        }

        private Dog _dog;

        /// <summary>
        /// A null dog is stored but nothing is fetched, so MaybeDogMonitor and the battery fields
        /// keep their earlier values.
        /// </summary>
        protected override async Task UpdateForDog(Dog dog)
        {
            _dog = dog;

            if (_dog == null) return;

            await TryGetMonitor(_dog.Id);
        }

        /// <summary>
        /// Offline or without a dog, this returns silently; otherwise the user must confirm. A
        /// successful detach clears local monitor state, stops live updates and broadcasts two
        /// messages. A failed result is turned into an exception so it shares the catch path with
        /// real exceptions: it is logged, then shown in the error modal.
        /// </summary>
        protected virtual async Task DetachAlviVelMonitor()
        {
            // The error is captured here so that the awaited error modal is pushed from finally,
            // after the catch has logged it.
            Exception unexpected = null;

            if (!_connectivity.IsConnected) return;
            if (_dog == null) return;

            var detachAlviVel = await _dialogs.DisplayAlert(
                DogsResources.DogProfileEditPageDetachAlviVelTitle,
                string.Format(DogsResources.DogProfileEditPageDetachAlviVelContent, _dog?.Name),
                DogsResources.DogProfileEditPageDetachAlviVel,
                CommonResources.DialogCancel);

            if (!detachAlviVel) return;

            try
            {
                var result = await _dogMonitorService.Detach(_dog.Id);

                if (result.Succeeded)
                {
                    // State is cleared locally instead of being fetched again, so the panel hides
                    // monitor and battery details at once.
                    MaybeDogMonitor = Maybe<AlviVel.Common.Monitors.DogMonitor>.Nothing;
                    ShowBatteryStatus = false;
                    await _locationSubscriber.Unsubscribe(this);
                    
                    // The messenger receives a domain-model dog, while DogProfileMessage below
                    // gets the mobile model.
                    var domainDog = _mapper.MapTo<AlviVel.Common.Domain.Dog>(_dog);
                    _messenger.Send(new BluetoothMonitorResultMessage
                    {
                        Dog = domainDog,
                        Result = BluetoothMonitorResultMessage.Status.MonitorDetached,
                    });
                    _messenger.Send(new DogProfileMessage(_dog, DogProfileMessage.Status.MonitorLinkChanged));
                }
                else
                {
                    // Builds the message from the result's error, assuming a failed result carries
                    // one.
                    throw new Mobile.Utilities.Exceptions.AlviVelException(
                        $"{result.Error.Value.ShortName} - {result.Error.Value.Message}",
                        Mobile.Utilities.Exceptions.AlviVelException.ExternalCode.LifeMonitorFailedToDetachAlviVel);
                }
            }
            catch (Exception ex)
            {
                _logger.Log(AlviVel.Common.Logging.LogEntry.Error(this, AlviVel.Common.Logging.LogData.Create(ex)));

                unexpected = ex;
            }
            finally
            {
                if (unexpected != null)
                    await _modalService.PushErrorModal(unexpected, Mobile.Utilities.Exceptions.AlviVelException.ExternalCode.LifeMonitorFailedToDetachAlviVel);
            }
        }

        /// <summary>
        /// Without battery info only ShowBatteryStatus changes, and IsCharging and
        /// BatteryLevelFraction keep their last values. IsCharging is assigned before the haptic
        /// call, so its first argument carries the charging state just read.
        /// </summary>
        private void UpdateBatteryStatus(Maybe<AlviVel.Common.Location.BatteryInfo> maybeBatteryInfo,
            bool knockIfChargingStateChanged)
        {
            if (maybeBatteryInfo.HasValue)
            {
                ShowBatteryStatus = true;
                IsCharging = maybeBatteryInfo.Value.IsCharging;
                BatteryLevelFraction = maybeBatteryInfo.Value.BatteryLevelFraction;

                if (knockIfChargingStateChanged)
                    _chargingHapticFeedbackService.Perform(IsCharging.ToMaybe(), maybeBatteryInfo);
            }
            else
            {
                ShowBatteryStatus = false;
            }
        }

        /// <summary>
        /// With forceRefresh it calls GetMonitorFresh, and otherwise GetMonitor. A failed fetch
        /// becomes Nothing, so callers treat it like a dog with no monitor.
        /// </summary>
        private async Task TryGetMonitor(Guid dogId, bool forceRefresh = false)
        {
            var result = forceRefresh
                ? await _dogMonitorService.GetMonitorFresh(dogId)
                : await _dogMonitorService.GetMonitor(dogId);

            MaybeDogMonitor = result.Succeeded
                ? result.Data.Value
                : Maybe<AlviVel.Common.Monitors.DogMonitor>.Nothing;

            await MaybeDogMonitor.Do(async (dogMonitor) =>
            {
                switch (dogMonitor.Monitor)
                {
                    // Location monitors carry battery info and support live updates, so the
                    // battery is shown and a live subscription is started.
                    case AlviVel.Common.Monitors.LocationMonitor locationMonitor:
                        UpdateBatteryStatus(locationMonitor.BatteryInfo, knockIfChargingStateChanged: true);

                        // The subscription is started through BackgroundTasks under the name of
                        // this method.
                        await new BackgroundTasks(L).StartInBackground(async () =>
                        {
                            await _locationSubscriber.Subscribe(dogId, this);
                        }, nameof(TryGetMonitor));
                        break;

                    // Any other monitor type hides the battery and drops any live subscription
                    // left from an earlier location monitor.
                    default:
                        ShowBatteryStatus = false;
                        await _locationSubscriber.Unsubscribe(this);
                        break;
                }
            });
        }

        /// <summary>
        /// Live updates may trigger the charging haptic.
        /// </summary>
        public Task OnLiveMonitorUpdate(AlviVel.Location.AppService.DataTransfer.Dtos.LiveMonitorUpdate liveMonitorUpdate)
        {
            UpdateBatteryStatus(liveMonitorUpdate.LocationMonitor.BatteryInfo, knockIfChargingStateChanged: true);

            return Task.CompletedTask;
        }

        /// <summary>
        /// An acknowledgement sets the battery fields with the haptic turned off, so no haptic is
        /// triggered just by subscribing.
        /// </summary>
        public Task OnSubscriptionAcknowledged(AlviVel.Location.AppService.DataTransfer.Dtos.LiveMonitorUpdate liveMonitorUpdate)
        {
            UpdateBatteryStatus(liveMonitorUpdate.LocationMonitor.BatteryInfo, knockIfChargingStateChanged: false);

            return Task.CompletedTask;
        }

        public bool? IsCharging
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public double? BatteryLevelFraction
        {
            get => GetField<double>();
            set => SetField(value);
        }

        public bool ShowBatteryStatus
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        /// <summary>
        /// This is maintained in a mutable way to avoid making loads of network requests.
        /// We subscribe for updates on a monitor's state if it's present,
        /// and automatically unsubscribe when the monitor is detached/if there's no monitor.
        /// </summary>
        public Maybe<AlviVel.Common.Monitors.DogMonitor> MaybeDogMonitor
        {
            get => GetField<Maybe<AlviVel.Common.Monitors.DogMonitor>>();
            set => SetField(value);
        }

        public ICommand DetachCommand { get; }
        public ICommand ReplaceCommand { get; }
        public ICommand AttachCommand { get; }
        public ICommand NeedAlviVelMonitorCommand { get; }
        public ICommand AdjustSettingsCommand { get; }

        public override string AutomationId => "MonitorPanel";
    }

    /// <summary>
    /// hasValidPurchases chooses both the button text and the command. True gives the upgrade text
    /// and opens ManageSubscriptionPageModel; false gives ProfilePageNonPPLButtonText and opens
    /// JoinNowPageModel.
    /// </summary>
    public class NoMembershipViewModel : MembershipStatusBaseViewModel
    {
        /// <summary>
        /// A plain auto-property, set once in the constructor.
        /// </summary>
        public string ButtonText { get; set; }

        public ICommand ButtonClickedCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public NoMembershipViewModel(IModalService modalService, bool hasValidPurchases, DogProfilePageModel dogProfilePageModel)
        {
            ButtonText = hasValidPurchases
                ? AlviVelLifeResources.UpgradeMySubscription
                : AlviVelLifeResources.ProfilePageNonPPLButtonText;

            ButtonClickedCommand = hasValidPurchases
                ? new BaseCommand(async commandArg =>
                {
                    await modalService.Push<AlviVel.Mobile.UI.PageModels.Subscription.ManageSubscriptionPageModel>(async modal => await modal.Init());
                    // Called after the modal push is awaited, so the profile page can reload its
                    // membership.
                    dogProfilePageModel.SetWaitingForRefresh();
                })
                : new BaseCommand(async commandArg =>
                {
                    await modalService.Push<AlviVel.Mobile.UI.PageModels.Subscription.JoinNowPageModel>(async modal => await modal.Init());
                    dogProfilePageModel.SetWaitingForRefresh();
                });
        }
    }

    /// <summary>
    /// Common type for the life panel's MembershipStatus, so the view can hold any of the error,
    /// no-membership, loading and membership view models.
    /// </summary>
    public abstract class MembershipStatusBaseViewModel : BasePageModel
    {
        public ICommand PanelButtonClickedCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }
    }

    /// <summary>
    /// Base for views of an existing membership; it keeps the start date and formats the "member
    /// since" title from it.
    /// </summary>
    public abstract class MembershipPresentBaseViewModel : MembershipStatusBaseViewModel
    {
        private readonly ILocalisedDateTimeProvider _localisedDateTimeProvider;
        private readonly Date _startDate;
        protected readonly IOpenUrlService _openUrlService;

        public MembershipPresentBaseViewModel(ILocalisedDateTimeProvider localisedDateTimeProvider, Date startDate,
            IOpenUrlService openUrlService)
        {
            _localisedDateTimeProvider = localisedDateTimeProvider;
            _startDate = startDate;
            _openUrlService = openUrlService;
        }

        public string TitleText =>
            string.Format(AlviVelLifeResources.MemberSince, StartDateString);

        /// <summary>
        /// The provider's FullNameOfMonth text for the start date, then a space, then the date's
        /// Year taken straight from the Date.
        /// </summary>
        protected string StartDateString =>
            $"{_localisedDateTimeProvider.Get(_startDate, DateTimeViewFormat.FullNameOfMonth)} {_startDate.Year}";
    }

    /// <summary>
    /// Has no members of its own; only its type sets it apart from the other
    /// MembershipStatusBaseViewModel kinds.
    /// </summary>
    public class LoadingMembershipViewModel : MembershipStatusBaseViewModel
    {
    }
}
