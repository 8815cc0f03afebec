/*
 * Backs the side menu. It exposes the menu's commands and the signed-in user's email, opens,
 * closes or locks the menu drawer in response to SideMenuMessage, and carries out sign-out. The
 * constructor creates the commands once, each calling the matching async or synchronous method.
 * HandleSideMenuMessage reads the application state's HasDogs to choose between the home side-menu
 * page and the dog-loading one, so it acts on whichever is current. Sign-out resets state,
 * database, API clients, dog selector, SDK stores and breed data before the welcome flow becomes
 * the new root.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Logging;
using AlviVel.Common.Storage.LiteDB;
using AlviVel.Mobile.Converters;
using AlviVel.Mobile.Facades.Breeds;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Pages.Menu;
using AlviVel.Mobile.PageModels.Dogs.Header;
using AlviVel.Mobile.PageModels.Monitor;
using AlviVel.Mobile.PageModels.Onboarding;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Utilities;
using AlviVel.Sdk;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Menu
{
    public class SideMenuPageModel : AlviVelPageModel
    {
        /// <summary>
        /// Read once from the application state at construction; later changes to the email are not
        /// picked up here.
        /// </summary>
        public string UserEmailAddress
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public ICommand WhatsNewCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand FetchDataCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand AddDogCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand AddFood
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand AddDiaryEntry
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand AboutMeCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand SettingsCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand NeedAAlviVelCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand HelpCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }
        public ICommand SignOutCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        private readonly IApplicationState _state;
        private readonly IMessenger _messenger;

        public SideMenuPageModel() : this(AlviVelIoC.Resolve<IApplicationState>(), AlviVelIoC.Resolve<IMessenger>()) { }

        public SideMenuPageModel(IApplicationState state, IMessenger messenger)
        {
            _state = state;
            _messenger = messenger;
            // The subscription lasts for this instance's lifetime; Dispose removes it.
            _messenger.Subscribe<SideMenuMessage>(this, HandleSideMenuMessage);

            // FromTask wraps the async methods, and FromAction wraps the two synchronous link
            // openers.
            FetchDataCommand = BaseCommand.FromTask(f => FetchData());
            WhatsNewCommand = BaseCommand.FromTask(f => WhatsNew());
            AddDogCommand = BaseCommand.FromTask(f => AddDog());
            AboutMeCommand = BaseCommand.FromTask(f => AboutMe());
            SettingsCommand = BaseCommand.FromTask(f => Settings());
            SignOutCommand = BaseCommand.FromTask(f => SignOut());
            HelpCommand = BaseCommand.FromAction(f => Help());
            NeedAAlviVelCommand = BaseCommand.FromAction(f => NeedAlviVel());

            UserEmailAddress = state.Email;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _messenger?.Unsubscribe<SideMenuMessage>(this);
        }

        public void HandleSideMenuMessage(object sender, SideMenuMessage message)
        {
            // Stays null when the cached page is missing or not of the expected type, and the
            // message is then ignored.
            Xamarin.Forms.MasterDetailPage masterDetailPage = null;
            // DogLoadingPageModel sets HasDogs when it moves to the home screen, so before that
            // the loading variant of the menu is the one driven.
            if (_state.HasDogs)
            {
                if (this.GetPageFromCache<SideMenuNavigationPageModel>() is SideMenuNavigationPage sideMenuPage) {
                    masterDetailPage = sideMenuPage;
                }
            }
            else
            {
                if (this.GetPageFromCache<SideMenuDogLoadingNavigationPageModel>() is Xamarin.Forms.MasterDetailPage masterPage) {
                    masterDetailPage = masterPage;
                }
            }

            if (masterDetailPage != null) {
                // Hide, Show and Toggle set whether the drawer is open; for example, Toggle turns
                // an open drawer (true) to closed (false). Enable and Disable only allow or block
                // the swipe gesture and leave the drawer where it is.
                switch (message.PresentationStatus) {
                    case SideMenuMessage.Status.Hide: {
                        masterDetailPage.IsPresented = false;
                        break;
                    }
                    case SideMenuMessage.Status.Show: {
                        masterDetailPage.IsPresented = true;
                        break;
                    }
                    case SideMenuMessage.Status.Toggle: {
                        masterDetailPage.IsPresented = !masterDetailPage.IsPresented;
                        break;
                    }
                    case SideMenuMessage.Status.Enable: {
                        masterDetailPage.IsGestureEnabled = true;
                        break;
                    }
                    case SideMenuMessage.Status.Disable: {
                        masterDetailPage.IsGestureEnabled = false;
                        break;
                    }
                }
            }
        }

        public async Task AddDog()
        {
            // PopupLoaded is sent before the modal opens, so DogLoadingPageModel stops polling and
            // ignores fetch results while the profile form is up.
            _messenger.Send(new DogProfileMessage(null, DogProfileMessage.Status.PopupLoaded));
            var page = await this.PushModalPageFromCacheAsync<CreateProfileNavigationPageModel>();
        }

        public async Task AboutMe()
        {
            await Task.Delay(1000);
        }

        public async Task WhatsNew()
        {
            // A new tour instance is pushed each time instead of reusing a cached page.
            var page = await this.PushModalPageAsNewInstanceAsync<TourPageModel>();
        }

        public async Task Settings()
        {
            await Task.Delay(1000);
        }

        public void NeedAlviVel()
        {
            OpenUrlHelper.NeedAAlviVelMonitor();
        }

        public void Help()
        {
            OpenUrlHelper.AlviVelGeneralHelp();
        }

        public async Task FetchData()
        {
            try
            {
                // Reuses the cached sync page and initialises it through the callback when it is
                // pushed modally.
                var syncPage = this.GetPageFromCache<SyncPageModel>();

                await this.PushModalPageAsync<SideMenuPageModel, SyncPageModel>(syncPage, model =>
                {
                    model.Init(true, false, false);
                });
            }
            catch {
                //don't want to log this for now
            }
        }

        public async Task SignOut()
        {
            // Nothing happens unless the user confirms the dialog.
            var alert = await Dialogs.DisplayAlert(MenuResources.SideMenuPageSignOutTitle, MenuResources.SideMenuPageSignOutContent, CommonResources.DialogOk, CommonResources.DialogCancel);

            if (alert)
            {
                // The sign-out message goes out before anything is cleared.
                _messenger.Send(new AppLifecycleMessage { Result = AppLifecycleMessage.Status.SignOut });

                // Each reset step has its own try/catch, so a failure is logged and the remaining
                // steps still run.
                try
                {
                    var state = AlviVelIoC.Resolve<IApplicationState>();
                    state.Clear();
                }
                catch (Exception e)
                {
                    L.Log(LogEntry.Error(this, LogData.Create(e, "Unable to clear application state on sign out")));
                }

                try
                {
                    var db = AlviVelIoC.Resolve<IAlviVelDatabase>();

                    // Clear then Init leaves an empty, initialised database.
                    await db.Clear();
                    await db.Init();
                }
                catch (Exception e)
                {
                    L.Log(LogEntry.Error(this, LogData.Create(e, "Unable to clear and reinitialse database on sign out")));
                }

                try
                {
                    var apiService = AlviVelIoC.Resolve<IAlviVelApiService>();
                    apiService.Clear();
                }
                catch (Exception e)
                {
                    L.Log(LogEntry.Error(this, LogData.Create(e, "Unable to reset the core AlviVel API service clients on sign out")));
                }

                try
                {
                    var dogSelector = AlviVelIoC.Resolve<DogSelectorPageModel>();
                    dogSelector?.Dispose();
                }
                catch (Exception e)
                {
                    L.Log(LogEntry.Error(this, LogData.Create(e, "Unable to clear dogs on the dogs selector.")));
                }

                // Unlike the steps above, the SDK local-data clear and the breed reset have no
                // try/catch. An exception there stops sign-out before the page cache is cleared
                // and the welcome root is set.
                var queueKey = AlviVelApplication.UploadQueueKey;
                var dataKey = AlviVelApplication.OccurrenceStoreKey;
                var partKey = AlviVelApplication.PartitionStoreKey;
                
                var sdk = AlviVelIoC.Resolve<IValvoLiodk>();
                // The three keys name the upload queue, occurrence and partition stores that the
                // SDK is asked to empty.
                sdk.DataSync.ClearLocalData(new List<LiteDbConnectionKey> { queueKey, dataKey, partKey });

                var breedFacade = AlviVelIoC.Resolve<IBreedFacade>();
                breedFacade?.Clear();

                var welcomePage = this.GetPageFromCache<WelcomeNavigationPageModel>();

                // The welcome navigation page's bar text colour is set to white while that page is
                // still cached, before ClearPageCache runs.
                if (welcomePage is Xamarin.Forms.NavigationPage navigationPage)
                    navigationPage.SetValue(Xamarin.Forms.NavigationPage.BarTextColorProperty, Xamarin.Forms.Color.White);

                // Pages cached during the session are dropped before the welcome flow becomes the
                // new root.
                this.ClearPageCache();
                await this.SetNewRootAndResetAsync<WelcomeNavigationPageModel>();
            }
        }
    }
}
