/*
 * Backs the sign-in page, adding keyboard handling, the patch flag, the title and an optional
 * pop-to-root cancel on top of the shared base sign-in behaviour. InitEmailAfterPasswordRecovery
 * runs when arriving from the reminder page, pre-filling the email and possibly replacing
 * CancelCommand. OnAppearing resets the visual state each time the page shows. OnDisappearing
 * hides both keyboards, clears PopToRoot and commits the autofill manager. FocusPassword either
 * opens the password keyboard or starts ExecuteSignIn.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Effects.Autofill;
using AlviVel.Mobile.UI.Facades.Breeds;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Notification.Registration;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.UserAccount.Auth
{
    public class SignInPageModel : UserAccountBasePageModel
    {
        private readonly ICrossAutofillManager _autofillManager;

        public SignInPageModel(
            IMessenger messenger,
            IPageFinder pageFinder,
            IApplicationState state,
            IBreedFacade breedFacade,
            IAlviVelDatabase database,
            IModalService modalService,
            IAlviVelApiService alvivelApiService,
            INavigationAnimationService navigationService,
            IPushRegistrationUpdaterService pushRegistrationUpdaterService,
            ICrossAutofillManager autofillManager,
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
            _autofillManager = autofillManager;

            FocusPasswordCommand = new BaseCommand((t) => FocusPassword());

            ShowPatch = true;

            SignInModalTitle = AuthResources.SignInTitle;
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            SignInModalTitle = AuthResources.SignInTitle;
            ShowKeyboard = true;
            ShowPatch = true;
            ShowErrorTitle = false;
            // Each appearance starts with the sign-in button disabled and the error title hidden.
            SignInButtonEnabled = false;
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();
            ShowKeyboard = false;
            ShowPasswordKeyboard = false;
            // Only the flag is reset here; CancelCommand keeps whatever was last assigned to it.
            PopToRoot = false;
            _autofillManager.Commit();
        }

        public void InitEmailAfterPasswordRecovery(string email, bool popToRoot)
        {
            this.Email = email;
            PopToRoot = popToRoot;
            // CancelCommand is replaced only when popToRoot is true; otherwise the existing cancel
            // command stays in place.
            if (PopToRoot)
                CancelCommand = new BaseCommand(async (t) => await this.PopPagesToRootAsync(false, true));
        }

        public void SetupForm()
        {
            PasswordError = string.Empty;
            EmailError = string.Empty;
            ShowError = false;
            // Unlike the password-check page's SetupForm, this also turns the patch back on.
            ShowPatch = true;
        }

        public async Task FocusPassword()
        {
            if (string.IsNullOrWhiteSpace(Password))
                ShowPasswordKeyboard = true;
            else
            {
                // The patch is hidden before sign-in starts, matching the password-check page,
                // whose ExecuteSignIn also hides it.
                ShowPatch = false;
                await ExecuteSignIn();
            }
        }

        public bool PopToRoot { get; set; }

        public ICommand FocusPasswordCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }
    }
}
