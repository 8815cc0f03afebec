/*
 * Holds an email given through Init, storing it in both shared state and this model. Its one
 * command pushes the sign-in page, passing that email to InitEmailAfterPasswordRecovery along with
 * false.
 */
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.PageModels.UserAccount.Auth;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Facades.Breeds;
using AlviVel.Mobile.UI.Services.Notification.Registration;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;
using System.Threading.Tasks;
using System.Windows.Input;

namespace AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding
{
    public class WeKnowYouPageModel : UserAccountBasePageModel
    {
        public WeKnowYouPageModel(IMessenger messenger, IPageFinder pageFinder, IApplicationState state, IBreedFacade breedFacade,
            IAlviVelDatabase database, IModalService modalService, IAlviVelApiService alvivelApiService, INavigationAnimationService navigationService,
            IPushRegistrationUpdaterService pushRegistrationUpdaterService, ISignInNavigator signInNavigator)
            : base (messenger, pageFinder, state, breedFacade, database, modalService, alvivelApiService, navigationService,
                  pushRegistrationUpdaterService, signInNavigator)
        {
            GoToSignInCommand = new BaseCommand(async f => await GoToSignIn());
        }

        public void Init(string email)
        {
            _state.Email = Email = email;
        }

        private async Task GoToSignIn()
        {
            // Passes this model's Email, which Init sets, so Init should run before the command.
            await _navigationService.Push<SignInPageModel>(pm => pm.InitEmailAfterPasswordRecovery(Email, false));
        }

        public ICommand GoToSignInCommand { get; }
    }
}
