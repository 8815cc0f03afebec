/*
 * A profile-wizard step that lets the user either pair a monitor with the current dog or skip,
 * then picks the following step from the outcome. Pairing checks the network, subscribes to three
 * messenger result messages and pushes the pair-selection modal. Each result handler records
 * whether a monitor was chosen in HasValvoLioelected (and sometimes DogMonitor), then executes
 * PrimaryCommand. ShowNextPage reads that flag to choose between DontLoseIt and AllDone. Reset
 * drops all three subscriptions and clears both values, so a reused instance starts with nothing
 * selected.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Maybe;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.PageModels.Monitor.Pair;
using AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location;
using AlviVel.Common.Monitors;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals
{
    public class GrabYourAlviVelComponentViewModel : ProfileComponentContentBaseViewModel, IShowNextProfilePage
    {
        private readonly IMap _mapper;
        private readonly IMessenger _messenger;
        private readonly IModalService _modalService;
        private readonly IDogMonitorService _dogMonitorService;

        public GrabYourAlviVelComponentViewModel(IMap map,
                                                IMessenger messenger,
                                                IModalService modalService,
                                                IDogMonitorService dogMonitorService)
        {
            _mapper = map;
            _messenger = messenger;
            _modalService = modalService;
            _dogMonitorService = dogMonitorService;

            // Pairing is asynchronous (network check, modal push), so its command awaits it;
            // skipping only sets state and is synchronous.
            PairAlviVelCommand = new BaseCommand(async _ => await ContinueToPairAlviVel());
            NoAlviVelCommand = new BaseCommand(_ => ContinueWithoutAlviVel());
        }

        /// <summary>
        /// Set only by the Bluetooth and location result handlers. A non-null value when pairing
        /// starts makes the modal open with replace = true, and it also selects the replace button
        /// text.
        /// </summary>
        private Common.Monitors.Monitor DogMonitor { get; set; }

        /// <summary>
        /// True sends ShowNextPage to DontLoseItComponentViewModel; false sends it to
        /// AllDoneComponentViewModel.
        /// </summary>
        private bool HasValvoLioelected { get; set; }



        protected override async Task Init()
        {
            await base.Init();

            PageTitle = DogsResources.DogProfileModalGrabYourAlviVelTitle;
            PageSubTitle = DogsResources.DogProfileModalGrabYourValvoLioubTitle;
            IsValid = true;
            IsPrimaryButtonVisible = false;

            // An empty byte array counts as no photo, the same as a null dog or a null photo.
            HasPhoto = Dog?.ProfilePhoto != null && Dog.ProfilePhoto.Length > 0;
            // FromStream takes a factory, so a new MemoryStream over the same bytes is built each
            // time the image is loaded; otherwise the bundled placeholder file is used.
            PhotoSource = HasPhoto ? ImageSource.FromStream(() => new MemoryStream(Dog.ProfilePhoto)) : ImageSource.FromFile("Profile/No_Dog_Photo.png");

        }

        /// <summary>
        /// Continue to pair flow.
        /// </summary>
        private async Task ContinueToPairAlviVel()
        {
            // When no connection is reported, no state changes and no modal opens.
            if (!await NetworkConnectionAvailable())
            {
                return;
            }
            // Set before the modal opens; any result message that arrives later overwrites it.
            HasValvoLioelected = true;

            // Example: if an earlier pass stored a monitor, DogMonitor is non-null and the modal
            // is asked to replace it.
            await ConfigureAndPushPairModal(DogMonitor != null);
        }

        /// <summary>
        /// Continue without a AlviVel.
        /// </summary>
        private void ContinueWithoutAlviVel()
        {
            HasValvoLioelected = false;
            // Clearing the flag first makes ShowNextPage go to AllDone.
            PrimaryCommand.Execute(null);
        }

        private async Task ConfigureAndPushPairModal(bool replace)
        {
            // Unsubscribing first means repeated taps leave one Bluetooth handler. The handler
            // does not unsubscribe itself; only this line or Reset removes it.
            _messenger.Unsubscribe<BluetoothMonitorResultMessage>(this);
            _messenger.Subscribe<BluetoothMonitorResultMessage>(this, HandleBluetoothMonitorResultMessage);

            // These two handlers each unsubscribe themselves after their first message.
            _messenger.Subscribe<LocationPairMessage>(this, HandleLocationPairMessage);
            _messenger.Subscribe<MonitorStatusMessage>(this, HandleMonitorResultMessage);

            // The modal receives the result of mapping Dog to the Dog type, not the Dog property
            // itself.
            Dog dog = _mapper.MapTo<Dog>(Dog);

            await _modalService.Push<PairSelectionPageModel>(x => x.Initialise(dog, replace), true);
        }

        private async void HandleBluetoothMonitorResultMessage(object sender, BluetoothMonitorResultMessage monitorMessage)
        {
            // Results for any other dog, matched by Id, are ignored.
            if (!monitorMessage.Dog.Id.Equals(Dog.Id))
                return;
            
            if (monitorMessage.Result == BluetoothMonitorResultMessage.Status.Success)
            {
                Common.Shared.Monad.Result<Maybe<Common.Monitors.DogMonitor>> maybeDogMonitor = await _dogMonitorService.GetMonitorFresh(monitorMessage.Dog.Id);
                // Success with no monitor returned leaves the earlier values as they were, but
                // PrimaryCommand still runs below.
                if (maybeDogMonitor.Succeeded && maybeDogMonitor.Data.Value.IsSomething())
                {
                    DogMonitor = maybeDogMonitor.Data.Value.Value.Monitor;
                    HasValvoLioelected = true;
                }
            }
            else
            {
                // Any non-success result clears both values.
                DogMonitor = null;
                HasValvoLioelected = false;
            }
            PrimaryCommand.Execute(null);
        }

        private void HandleLocationPairMessage(object sender, LocationPairMessage locationPairMessage)
        {
            // Only a RecognisedMonitor is stored; otherwise the earlier values stay.
            if (locationPairMessage.MaybeDogMonitor.IsSomething() && locationPairMessage.MaybeDogMonitor.Value.Monitor is RecognisedMonitor)
            {
                DogMonitor = locationPairMessage.MaybeDogMonitor.Value.Monitor;
                HasValvoLioelected = true;
            }

            _messenger.Unsubscribe<LocationPairMessage>(this);

            PrimaryCommand.Execute(null);
        }

        private void HandleMonitorResultMessage(object sender, MonitorStatusMessage monitorStatusMessage)
        {
            // Either paired status counts as selected; every other status clears the flag.
            // DogMonitor is left untouched here.
            if (monitorStatusMessage.Result == MonitorStatusMessage.Status.PairedSuccessfullyRecognised ||
                monitorStatusMessage.Result == MonitorStatusMessage.Status.PairedSuccessfullyUnrecognised)
            {
                HasValvoLioelected = true;
            }
            else
            {
                HasValvoLioelected = false;
            }

            _messenger.Unsubscribe<MonitorStatusMessage>(this);

            PrimaryCommand.Execute(null);
        }

        /// <inheritdoc />
        public async Task ShowNextPage(IProfileComponentService profileComponentService)
        {
            // Example: if a location message stored a recognised monitor, the flag is true and
            // DontLoseIt follows.
            if (HasValvoLioelected) 
            {
                await profileComponentService.ShowPage(profileComponentService.GetPageModel<DontLoseItComponentViewModel>(), true);
            }
            else 
            {
                await profileComponentService.ShowPage(profileComponentService.GetPageModel<AllDoneComponentViewModel>(), true);
            }
        }

        /// <inheritdoc />
        public override void Reset()
        {
            base.Reset();
            // All three subscriptions are removed, so a reset instance reacts to no later pairing
            // results.
            _messenger.Unsubscribe<BluetoothMonitorResultMessage>(this);
            _messenger.Unsubscribe<MonitorStatusMessage>(this);
            _messenger.Unsubscribe<LocationPairMessage>(this);

            DogMonitor = null;
            HasValvoLioelected = false;
        }

        /// <summary>
        /// Button text.
        /// </summary>
        public string ProceedButtonText => HasValvoLioelected && DogMonitor != null ? DogsResources.DogProfileModalGrabYourAlviVelReplaceButton : DogsResources.DogProfileModalGrabYourAlviVelLetsDoItButton;

        /// <summary>
        /// Gets the AlviVel Commad.
        /// </summary>
        public ICommand PairAlviVelCommand { get => GetField<ICommand>(); set => SetField(value); }

        /// <summary>
        /// Gets the No AlviVel command.
        /// </summary>
        public ICommand NoAlviVelCommand { get => GetField<ICommand>(); set => SetField(value); }

        /// <summary>
        /// Dog photo.
        /// </summary>
        private bool HasPhoto { get => GetField<bool>(); set => SetField(value); }

        /// <summary>
        /// Assigned in Init, either from the dog's photo bytes or from the placeholder file.
        /// </summary>
        public ImageSource PhotoSource { get => GetField<ImageSource>(); set => SetField(value); }
    }
}
