/*
 * Backs the side menu. It exposes the menu item commands and controls the flyout through
 * SideMenuMessage. It subscribes to menu and purchase messages at construction. Each menu message
 * is applied to a flyout page taken from the page cache, chosen by whether the user has dogs.
 * Advert visibility is asked of the advert checking service each time the menu appears, and it is
 * switched off when a purchase completes. Adding a dog announces the start of the dog profile flow
 * before onboarding begins.
 */
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.Pages.Dogs;
using AlviVel.Mobile.UI.PageModels.AdvertDisplay;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.PageModels.Subscription;
using AlviVel.Mobile.UI.Pages.Menu;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Menu;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.UI.Utilities;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Models.Base;
using AlviVel.Mobile.State;
using AlviVel.Mobile.Utilities;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Xamvvm.Core;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.PageModels.Menu
{
    public class SideMenuPageModel : AlviVelPageModel
    {
        private readonly IApplicationState _state;
        private readonly IMessenger _messenger;
        private readonly IModalService _modalService;
        private readonly ISignOutService _signOutService;
        private readonly IAdvertDisplayCheckingService _advertDisplayCheckingService;
        private readonly IProfileComponentService _profileComponentService;
        private readonly IUserProfileLauncher _userProfileLauncher;

        public SideMenuPageModel(IApplicationState state, IMessenger messenger, IModalService modalService, ISignOutService signOutService, IAdvertDisplayCheckingService advertDisplayCheckingService, IProfileComponentService profileComponentService, IUserProfileLauncher userProfileLauncher)
        {
            _state = state;
            _messenger = messenger;
            _modalService = modalService;
            _signOutService = signOutService;
            _advertDisplayCheckingService = advertDisplayCheckingService;
            _profileComponentService = profileComponentService;
            _userProfileLauncher = userProfileLauncher;
            _messenger.Subscribe<SideMenuMessage>(this, HandleSideMenuMessage);
            _messenger.Subscribe<PurchaseCompleteMessage>(this, HandlePurchaseComplete);
            AddDogCommand = new BaseCommand(f => AddDog());
            AboutMeCommand = new BaseCommand(f => AboutMe());
            SettingsCommand = new BaseCommand(f => Settings());
            ManageAccountCommand = new BaseCommand(f => ManageAccount());
            // The command calls SignOut on the service directly. It does not go through this
            // class's SignOut method, which calls RequestSignOut instead.
            SignOutCommand = new BaseCommand(f => _signOutService.SignOut());
            HelpCommand = new BaseCommand(f => Help());
            NeedAAlviVelCommand = new BaseCommand(f => NeedAlviVel());
            AdvertTappedCommand = new BaseCommand(f => AdvertTapped());
            // The email is copied once at construction, so later changes to the state are not
            // shown unless the property is set again.
            UserEmailAddress = state.Email;
        }

        private void HandlePurchaseComplete(object sender, PurchaseCompleteMessage purchaseCompleteMessage)
        {
            // Hides the advert immediately, without asking the advert checking service again.
            ShowAdvert = false;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _messenger?.Unsubscribe<SideMenuMessage>(this);
        }

        public override async void OnAppearing()
        {
            // The advert status is awaited before base.OnAppearing, so the base logic sees the
            // updated ShowAdvert.
            await SetPPLAdvertStatus();
            base.OnAppearing();
        }

        public async Task SetPPLAdvertStatus()
        {
            ShowAdvert = await _advertDisplayCheckingService.AdvertShouldBeShown();
        }

        public void HandleSideMenuMessage(object sender, SideMenuMessage message)
        {
            // With dogs, the cached page of SideMenuFlyoutPageModel is used only if it is a
            // SideMenuFlyoutPage. Without dogs, the cached dog loading flyout is used. If neither
            // is cached with the expected type, flyoutPage stays null and the message is ignored.
            FlyoutPage flyoutPage = null;

            if (_state.HasDogs)
            {
                var sideMenuFlyoutPageFromCache = this.GetPageFromCache<SideMenuFlyoutPageModel>();
                if (sideMenuFlyoutPageFromCache is SideMenuFlyoutPage sideMenuFlyoutPage)
                    flyoutPage = sideMenuFlyoutPage;
            }
            else
            {
                var dogLoadingFlyoutPage = this.GetPageFromCache<SideMenuDogLoadingFlyoutPageModel>();
                if (dogLoadingFlyoutPage is FlyoutPage f)
                    flyoutPage = f;
            }

            if (flyoutPage != null)
            {
                // A status not handled below leaves the page unchanged. For Toggle, IsPresented
                // true becomes false and false becomes true.
                switch (message.PresentationStatus)
                {
                    case SideMenuMessage.Status.Hide:
                        flyoutPage.IsPresented = false;
                        break;
                    case SideMenuMessage.Status.Show:
                        flyoutPage.IsPresented = true;
                        break;
                    case SideMenuMessage.Status.Toggle:
                        flyoutPage.IsPresented = !flyoutPage.IsPresented;
                        break;
                    case SideMenuMessage.Status.EnableGesture:
                        flyoutPage.IsGestureEnabled = true;
                        break;
                    case SideMenuMessage.Status.DisableGesture:
                        flyoutPage.IsGestureEnabled = false;
                        break;
                }
            }
        }

        public async Task AddDog()
        {

            // Sent before onboarding starts. DogLoadingPageModel reacts to a Start status by
            // marking its add-dog popup as loaded, which pauses its periodic server checks for
            // dogs.
            _messenger.Send(new DogProfileMessage(null, DogProfileMessage.Status.Start, false));
            await _profileComponentService.Onboard(false);
        }

        private async Task AdvertTapped()
        {
            // The menu is hidden before the modal is pushed. Subscribers handle the Hide message,
            // including this instance through HandleSideMenuMessage.
            _messenger.Send(new SideMenuMessage(SideMenuMessage.Status.Hide), this);
            // Init is run on the join page model as part of the push.
            await _modalService.Push<JoinNowPageModel>(async pm => await pm.Init());
        }

        /// <summary>
        /// Only waits one second and has no other effect.
        /// </summary>
        public async Task AboutMe()
        {
            await Task.Delay(1000);
        }
        
        /// <summary>
        /// Only waits one second and has no other effect.
        /// </summary>
        public async Task Settings()
        {
            await Task.Delay(1000);
        }

        public async Task NeedAlviVel()
        {
            await _openUrlService.NeedAAlviVelMonitor();
        }

        public async Task Help()
        {
            await _openUrlService.GeneralHelp();
        }

        /// <summary>
        /// Returns the launcher's task without awaiting it, so callers observe its completion and
        /// errors directly.
        /// </summary>
        public Task ManageAccount() => _userProfileLauncher.OpenUserProfile();

        public Task SignOut() => _signOutService.RequestSignOut();

        public string UserEmailAddress
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public ICommand WhatsNewCommand { get => GetField<ICommand>(); set => SetField(value); }

        public ICommand AddDogCommand { get => GetField<ICommand>(); set => SetField(value); }

        public ICommand AddFood { get => GetField<ICommand>(); set => SetField(value); }

        public ICommand AddDiaryEntry { get => GetField<ICommand>(); set => SetField(value); }

        public ICommand AboutMeCommand { get => GetField<ICommand>(); set => SetField(value); }

        public ICommand SettingsCommand { get => GetField<ICommand>(); set => SetField(value); }

        public ICommand NeedAAlviVelCommand { get => GetField<ICommand>(); set => SetField(value); }

        public ICommand HelpCommand { get => GetField<ICommand>(); set => SetField(value); }

        public ICommand ManageAccountCommand { get => GetField<ICommand>(); set => SetField(value); }

        public ICommand SignOutCommand { get => GetField<ICommand>(); set => SetField(value); }

        public ICommand AdvertTappedCommand { get => GetField<ICommand>(); set => SetField(value); }

        /// <summary>
        /// Set from SetPPLAdvertStatus each time the menu appears, and cleared when a purchase
        /// completes.
        /// </summary>
        public bool ShowAdvert
        {
            get => GetField<bool>();
            set => SetField(value);
        }
    }
}
