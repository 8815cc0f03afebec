/*
 * Backs the page shown after a reset email has been sent. Initialise records the email and where
 * the user came from. ReturnToSignInPageCommand then pushes either a fresh password-check page or
 * a fresh sign-in page pre-filled with the email. GetHelpCommand opens the contact link through
 * IOpenUrlService, and CancelCommand pops this page.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Facades.Breeds;
using AlviVel.Mobile.UI.Services.Notification.Registration;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.UserAccount.Auth
{
    public class PasswordReminderEmailPageModel : UserAccountBasePageModel
    {
        private IOpenUrlService _openUrlService;

        public PasswordReminderEmailPageModel(
            IMessenger messenger,
            IPageFinder pageFinder,
            IApplicationState state,
            IBreedFacade breedFacade,
            IAlviVelDatabase database,
            IModalService modalService,
            IOpenUrlService openUrlService,
            IAlviVelApiService alvivelApiService,
            INavigationAnimationService navigationService,
            IPushRegistrationUpdaterService pushRegistrationUpdaterService,
            ISignInNavigator signInNavigator
        ) : base(
            messenger,
            pageFinder,
            state,
            breedFacade,
            database,
            modalService,
            alvivelApiService,
            navigationService,
            pushRegistrationUpdaterService,
            signInNavigator
        )
        {
            _openUrlService = openUrlService;

            // ReturnToSignInPageCommand and GetHelpCommand are get-only, so these constructor
            // assignments are final.
            ReturnToSignInPageCommand =
                new BaseCommand(
                        (t) => ReturnToAppropriatePage()
                    );

            GetHelpCommand =
                new BaseCommand(
                        (t) => ContactUs()
                    );

            CancelCommand = new BaseCommand(
                  (t) => Pop()
                );
        }

        /// <summary>
        /// Called by ForgotPasswordPageModel before this page is pushed; without it
        /// ReturnToPasswordCheck stays false and the sign-in branch is taken.
        /// </summary>
        public void Initialise(string email, bool initFromPasswordCheck)
        {
            this.ReturnToPasswordCheck = initFromPasswordCheck;
            Email = email;
        }

        private async Task Pop()
        {
            await this.PopPageAsync(true);
        }

        async Task ContactUs()
        {
            await _openUrlService.ForgotPasswordContactUs();
        }

        async Task ReturnToAppropriatePage()
        {
            if (ReturnToPasswordCheck)
            {
                // No email is passed because the password-check page reads its email from
                // application state in its constructor.
                await this.PushPageAsNewInstanceAsync<PasswordCheckPageModel>();
            }
            else
            {
                // popToRoot is true here, so the sign-in page swaps its CancelCommand for one that
                // pops pages back to the root.
                await this.PushPageAsNewInstanceAsync<SignInPageModel>((pm) => ((SignInPageModel)pm).InitEmailAfterPasswordRecovery(Email, true));
            }
        }

        private bool ReturnToPasswordCheck { get; set; }

        public ICommand ReturnToSignInPageCommand { get; }
        public ICommand GetHelpCommand { get; }
    }
}
