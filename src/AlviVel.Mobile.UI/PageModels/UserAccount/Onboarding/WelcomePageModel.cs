/*
 * Gives the welcome step a single command, which pushes the new-account page through the
 * navigation animation service. It takes the shared account dependencies of
 * UserAccountBasePageModel but uses only the navigation service here.
 */
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Facades.Breeds;
using AlviVel.Mobile.UI.Services.Notification.Registration;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;

namespace AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding
{
    public class WelcomePageModel : UserAccountBasePageModel
    {
        public WelcomePageModel(IMessenger messenger, IPageFinder pageFinder, IApplicationState state, IBreedFacade breedFacade,
            IAlviVelDatabase database, IModalService modalService, IAlviVelApiService alvivelApiService, INavigationAnimationService navigationService,
            IPushRegistrationUpdaterService pushRegistrationUpdaterService, ISignInNavigator signInNavigator)
            : base (messenger, pageFinder, state, breedFacade, database, modalService, alvivelApiService, navigationService,
                  pushRegistrationUpdaterService, signInNavigator)
        {
            OpenNewAccountPageCommand = new BaseCommand(async t => await ShowNewAccountPage());
        }

        private async Task ShowNewAccountPage()
        {
            await _navigationService.Push<NewAccountPageModel>();
        }

        /// <summary>
        /// Settable with change notification, though the constructor is the only place shown that
        /// assigns it.
        /// </summary>
        public ICommand OpenNewAccountPageCommand { get => GetField<ICommand>(); set => SetField(value); }
    }
}
