/*
 * Drives a dog's profile page. It holds the dog being shown, its photo, a loading state and a
 * fixed set of profile panels, and keeps them in step as the page appears, refreshes and closes. A
 * dog arrives through InitFromDog or Update. If no dog is held when the page appears, it is
 * fetched from the SDK domain store by the current-dog id and mapped to the model Dog. Refresh
 * starts every panel's initialisation with that dog, scrolls to the top and marks loading
 * Complete. Cancel clears Dog so the next appearance reloads it, and disappearing drops the
 * SignalR and messenger subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Maybe;
using AlviVel.Mobile.DataAccess.Extensions;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Services;
using AlviVel.Mobile.UI.Services.DogManagement;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Services.Insurance;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Mobile.UI.ViewModels;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using IValvoLiodk = AlviVel.Sdk.IValvoLiodk;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Header
{
    public class DogProfilePageModel : AlviVelPageModel
    {
        private readonly IValvoLiodk _sdk;
        private readonly IMessenger _messenger;
        private readonly IModalService _modalService;
        private readonly IRemoveDogService _removeDogService;
        private readonly ICurrentChanger<Common.Domain.Dog> _currentDogService;
        private readonly IProfileComponentService _profileComponentService;
        private readonly IPostEditDetailsWarningService _postEditDetailsWarningService;

        public DogProfilePageModel(IValvoLiodk sdk, IMessenger messenger, IModalService modalService,
            IRemoveDogService removeDogService, ICurrentChanger<Common.Domain.Dog> currentDogService,
            IProfileComponentService profileComponentService,
            IPostEditDetailsWarningService postEditDetailsWarningService,
            IDogProfilePanelViewModelCollection dogProfilePanelViewModelCollection)
        {
            _sdk = sdk;
            _messenger = messenger;
            _modalService = modalService;
            _removeDogService = removeDogService;
            _currentDogService = currentDogService;
            _profileComponentService = profileComponentService;
            _postEditDetailsWarningService = postEditDetailsWarningService;

            // Placeholder shown until UpdateProfilePhoto picks a photo for the dog; the no-photo
            // fallback used there is a different image.
            ProfilePhoto = ImageSource.FromFile("DogProfile/profileDefault.png");
            
            CancelCommand = new BaseCommand(async p => await Cancel());
            RemoveDogCommand = new BaseCommand(async t => await ConfirmRemoveDog());
            RetryCommand = new BaseCommand(async f => await TrySetLoadingState());
            SelectPhotoCommand = new BaseCommand(async f => await SelectPhoto());
            SelectEditDogNameCommand = new BaseCommand(async f => await EditDogName());
            // Loading is the starting state, so the page shows as loading before any dog or panel
            // data exists.
            CurrentLoadingState = LoadingState.Loading;

            PanelCollection = dogProfilePanelViewModelCollection;
        }

        /// <summary>
        /// Flags a full refresh and shows Loading, then sets the dog and photo without touching the
        /// panels; they are initialised on the next OnAppearing, which sees Dog set and the flag
        /// raised.
        /// </summary>
        public async Task InitFromDog(Dog dog)
        {
            SetWaitingForRefresh();
            Dog = dog;
            OnPropertyChanged(nameof(Dog));
            await UpdateProfilePhoto(Dog);
        }

        private async Task Cancel()
        {
            // The modal is popped before the post-edit warning is pushed, so the warning appears
            // after the profile page is gone.
            await _modalService.Pop(true);
            PageClosed = true;
            if (RatingFactorsEdited)
            {
                await _postEditDetailsWarningService.PushPostEditDogWarningModal(Dog.Id);
                RatingFactorsEdited = false;
            }

            // Clearing Dog makes the next OnAppearing fetch the current dog afresh instead of
            // reusing this one.
            Dog = null;
        }

        /// <summary>
        /// Each await here holds back the rest of the method, so the panels' OnAppearing and
        /// base.OnAppearing run only after any dog load or refresh has finished.
        /// </summary>
        public override async void OnAppearing()
        {
            PageClosed = false;
            if (Dog == null)
            {
                await GetDogAndUpdate();
            }
            else
            {
                if (NeedsFullRefreshWhenAppearing)
                {
                    CurrentLoadingState = LoadingState.Loading;
                    await Refresh();
                }
            }

            // Reset on every appearance, including the Dog == null path, so one
            // SetWaitingForRefresh yields exactly one full refresh.
            NeedsFullRefreshWhenAppearing = false;
            foreach (var profilePanelViewModel in PanelCollection)
            {
                profilePanelViewModel.OnAppearing();
            }
            base.OnAppearing();
        }

        private async Task GetDogAndUpdate()
        {
            // The lookup and mapping run inside Do on the current-dog Maybe and on the lookup
            // result, so each step proceeds only when a value is present.
            await _currentDogService.Current.Do(async dogId =>
            {
                var maybeDomainDog = await _sdk.Domain.Get<Common.Domain.Dog>(dogId.AsGuid);
                await maybeDomainDog.Do(async domainDog =>
                {
                    Dog = DomainMappingHelper.DomainDogToModelDog(_mapper, domainDog);
                    await UpdateProfilePhoto(Dog);
                });
                // Runs whenever a current id exists, even if the domain lookup found no dog, in
                // which case the panels are initialised with whatever Dog is already held.
                await Refresh();
            });
        }

        public override void OnDisappearing()
        {
            // Only panels implementing ISignalRConnectedPanel are unsubscribed here; the other
            // panels are left as they are.
            foreach (var signalRPanel in PanelCollection.OfType<ISignalRConnectedPanel>())
            {
                signalRPanel.Unsubscribe();
            }
            _messenger.Unsubscribe<MonitorStatusMessage>(this);
            _messenger.Unsubscribe<BluetoothMonitorResultMessage>(this);
            base.OnDisappearing();
        }

        /// <summary>
        /// Replaces the dog and reruns the connectivity-gated refresh, unlike InitFromDog, which
        /// defers it to the next appearance; the photo is not updated here.
        /// </summary>
        public async Task Update(Dog dog)
        {
            Dog = dog;
            await TrySetLoadingState();
        }

        private async Task TrySetLoadingState()
        {
            CurrentLoadingState = LoadingState.Loading;
            // The state is set from connectivity; only a connected page goes on to Refresh, which
            // itself sets Complete on success, so an offline page stays Failed. A catch below
            // overrides Complete with Failed.
            CurrentLoadingState = IsNetworkConnected ? LoadingState.Complete : LoadingState.Failed;
            try
            {
                if (IsNetworkConnected) await Refresh();
            }
            catch (Exception e)
            {
                L.Log(LogEntry.Error(this, LogData.Create(e)));
                CurrentLoadingState = LoadingState.Failed;
            }
        }

        private async Task Refresh()
        {
            await RefreshEachPanel();
            // The short delay yields to the UI loop so panel changes can be drawn before the
            // scroll-to-top message is sent.
            await PauseForDraw();
            _messenger.Send(new ScrollMessage(ScrollMessage.To.TopOfPage));
            // Complete is set even when a panel failed, because RefreshEachPanel logs and swallows
            // panel errors.
            CurrentLoadingState = LoadingState.Complete;
        }

        private static async Task PauseForDraw()
        {
            await Task.Delay(2);
        }

        private async Task RefreshEachPanel()
        {
            try
            {
                // All panels start initialising at once with the same dog and this page. WhenAll
                // waits for every one, so if one of twelve throws, the other eleven still finish
                // and the exception is only logged.
                await Task.WhenAll(PanelCollection.Select(panel => panel.Initialise(Dog, this)));
            }
            catch (Exception exception)
            {
                L.Log(LogEntry.Error(this, LogData.Create(exception)));
            }
        }

        private async Task ConfirmRemoveDog()
        {
            // Removal is attempted only with a network connection; otherwise the command returns
            // without calling the remove service.
            if (!await NetworkConnectionAvailable()) return;
            await _removeDogService.TryRemoveDog(Dog);
        }
        
        /// <summary>
        /// Picks the photo source in order: in-memory bytes on the dog, then a photo fetched by
        /// ProfilePhotoId, then the no-photo image. A null dog falls through to the no-photo image,
        /// and an id whose fetch returns null leaves the current photo unchanged.
        /// </summary>
        public async Task UpdateProfilePhoto(Dog dog)
        {
            if (dog?.ProfilePhoto != null && dog.ProfilePhoto.Length > 0)
            {
                try
                {
                    // The factory builds a new MemoryStream over the same bytes each time the
                    // image source opens it, so repeated loads do not share a spent stream.
                    ProfilePhoto = ImageSource.FromStream(() => new System.IO.MemoryStream(dog.ProfilePhoto));
                }
                catch (Exception exception)
                {
                    L.Log(LogEntry.Error(this, LogData.Create(exception,
                        "Error converting profile photo bytes to stream when calling update profile photo")));
                }
            }
            else if (dog?.ProfilePhotoId != null)
            {
                var localPhoto = await dog.GetProfilePhoto();
                if (localPhoto!=null)
                {
                    ProfilePhoto = ImageSource.FromStream(() => new System.IO.MemoryStream(localPhoto));
                }
            }
            else
            {
                ProfilePhoto = ImageSource.FromFile("Profile/No_Dog_Photo.png");
            }
        }

        private async Task SelectPhoto()
        {
            // Both edit commands open the same profile component editor and differ only in the
            // component type; this page is passed as the owner and no panel is attached.
            await _profileComponentService.Edit<PhotoComponentViewModel>(Dog, this.ToMaybe(), Maybe<IProfilePanelViewModel>.Nothing);
        }
        private async Task EditDogName()
        {
            await _profileComponentService.Edit<NameComponentViewModel>(Dog, this.ToMaybe(), Maybe<IProfilePanelViewModel>.Nothing);
        }

        public void SetWaitingForRefresh()
        {
            NeedsFullRefreshWhenAppearing = true;
            CurrentLoadingState = LoadingState.Loading;
        }

        public ImageSource ProfilePhoto
        {
            get => GetField<ImageSource>();
            set => SetField<ImageSource>(value);
        }

        public LoadingState CurrentLoadingState
        {
            get => GetField<LoadingState>();
            set => SetField(value);
        }

        public Dog Dog
        {
            get => GetField<Dog>();
            set => SetField<Dog>(value);
        }

        public IEnumerable<IProfilePanelViewModel> PanelCollection
        {
            get => GetField<IEnumerable<IProfilePanelViewModel>>();
            set => SetField(value);
        }

        public bool PageClosed { get; set; }

        /// <summary>
        /// Read by Cancel: when set, a post-edit warning modal for the dog is pushed after the page
        /// closes, and the flag is cleared.
        /// </summary>
        public bool RatingFactorsEdited { get; set; }

        /// <summary>
        /// Raised by SetWaitingForRefresh and cleared at the end of every OnAppearing.
        /// </summary>
        public bool NeedsFullRefreshWhenAppearing { get; set; }

        public System.Windows.Input.ICommand RemoveDogCommand { get; }
        public System.Windows.Input.ICommand RetryCommand { get; }
        public System.Windows.Input.ICommand SelectPhotoCommand { get; }
        public System.Windows.Input.ICommand SelectEditDogNameCommand { get; }
    }
}
