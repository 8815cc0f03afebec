/*
 * Final onboarding page, offering either to add a dog or to skip. Both paths end in Proceed, which
 * drops the dog-profile subscription and makes the side-menu dog loading flyout the new root.
 * AddDog sends a DogProfileMessage with status None, then starts the profile onboarding flow. When
 * a DogProfileMessage arrives with status Completed, the handler proceeds. The subscription is
 * made in the constructor and removed only in Proceed.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Logging;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Facades.Breeds;
using AlviVel.Mobile.UI.PageModels.Menu;
using AlviVel.Mobile.UI.Services.Notification.Registration;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding
{
    public class AllDonePageModel : UserAccountBasePageModel
    {
        private readonly IProfileComponentService _profileComponentService;

        public AllDonePageModel(
            IMessenger messenger,
            IPageFinder pageFinder,
            IApplicationState state,
            IBreedFacade breedFacade,
            IAlviVelDatabase database,
            IModalService modalService,
            IAlviVelApiService alvivelApiService,
            INavigationAnimationService navigationService,
            IPushRegistrationUpdaterService pushRegistrationUpdaterService,
            IProfileComponentService profileComponentService,
            ISignInNavigator signInNavigator)
            : base(messenger, pageFinder, state, breedFacade, database, modalService, alvivelApiService,
                navigationService, pushRegistrationUpdaterService, signInNavigator)
        {
            _profileComponentService = profileComponentService;

            SkipCommand = new BaseCommand(async f => { await Proceed(); });

            AddDogCommand = new BaseCommand(async f => { await AddDog(); });

            // The subscription stays active while the add-dog flow runs on other pages, so its
            // completion can return here.
            _messenger.Subscribe<DogProfileMessage>(this, HandleDogProfileMessage);
        }

        /// <summary>
        /// Proceed logs its own failures, so nothing thrown from this async void handler is
        /// expected to escape from that call.
        /// </summary>
        private async void HandleDogProfileMessage(object sender, DogProfileMessage message)
        {
            const DogProfileMessage.Status dogAddSuccessful = DogProfileMessage.Status.Completed;

            if (message.Result == dogAddSuccessful)
            {
                await Proceed();
            }
        }

        private async Task AddDog()
        {
            // The handler reacts only to Completed, so this None message never triggers Proceed.
            _messenger.Send(new DogProfileMessage(null, DogProfileMessage.Status.None, false));

            await _profileComponentService.Onboard(true);
        }

        private async Task Proceed()
        {
            try
            {
                // The unsubscribe happens before the root reset, so later Completed messages are
                // ignored, even if the reset then fails.
                _messenger?.Unsubscribe<DogProfileMessage>(this);
                await this.SetNewRootAndResetAsync<SideMenuDogLoadingFlyoutPageModel>(true);
            }
            catch (Exception ex)
            {
                // The failure is only logged, and the page stays as it is.
                L.Log(LogEntry.Warn(this, LogData.Create(ex,
                    "Problem resetting the root page after user account creation (Nearly there)")));
            }
        }

        public ICommand AddDogCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand SkipCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }
    }
}
