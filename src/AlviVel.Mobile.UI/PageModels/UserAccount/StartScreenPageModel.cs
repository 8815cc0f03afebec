/*
 * Drives the start screen, which offers two routes: one command pushes the sign-in page and the
 * other pushes the welcome page. Both go through the animated navigation service inherited from
 * the base model. The welcome page is looked up once from the page cache when the model is built,
 * and that same instance is reused on every push.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Facades.Breeds;
using AlviVel.Mobile.UI.Pages;
using AlviVel.Mobile.UI.Services.Notification.Registration;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.PageModels.UserAccount.Auth;
using AlviVel.Mobile.UI.PageModels.UserAccount.NavigationPageModels;
using AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.UserAccount
{
    public class StartScreenPageModel : UserAccountBasePageModel
    {
        protected readonly AlviVelBasePage<WelcomePageModel> _welcomePage;

        public StartScreenPageModel(IMessenger messenger, IPageFinder pageFinder, IApplicationState state, IBreedFacade breedFacade, IAlviVelDatabase database,
            IModalService modalService, IAlviVelApiService alvivelApiService, INavigationAnimationService navigationService,
            IPushRegistrationUpdaterService pushRegistrationUpdaterService, ISignInNavigator signInNavigator)
            : base(messenger, pageFinder, state, breedFacade, database, modalService, alvivelApiService, navigationService, pushRegistrationUpdaterService, signInNavigator)
        {
            _welcomePage = _pageFinder.GetPageFromCacheAsAlviVelBasePage<WelcomePageModel>();

            // This SignInCommand hides the base property of the same name and replaces the command
            // the base constructor built, so on this screen it only opens the sign-in page rather
            // than running a sign-in.
            SignInCommand = new BaseCommand(t => ShowSignInPage());
            ShowWelcomePageCommand = new BaseCommand(t => ShowWelcomePage());
        }

        private async Task ShowSignInPage()
        {
            await _navigationService.Push<SignInPageModel>();
        }

        private async Task ShowWelcomePage()
        {
            await _navigationService.Push(_welcomePage);
        }

        public ICommand SignInCommand { get => GetField<ICommand>(); set => SetField<ICommand>(value); }
        public ICommand ShowWelcomePageCommand { get => GetField<ICommand>(); set => SetField<ICommand>(value); }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }

}
