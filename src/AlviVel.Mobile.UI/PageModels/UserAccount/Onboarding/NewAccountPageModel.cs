/*
 * Collects an email, a password and a confirmation for a new account and forwards them to the
 * account-agreement page. Each appearance resets keyboard and error state, and each disappearance
 * hides the keyboards and commits autofill. The verify command trims the email, runs the base
 * validation plus a password-match check, requires a network connection, and then pushes
 * AccountAgreementPageModel initialised with the email and password.
 */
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
using System.Threading.Tasks;
using System.Windows.Input;

namespace AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding
{
    public class NewAccountPageModel : UserAccountBasePageModel
    {
        private readonly ICrossAutofillManager _autofillManager;

        public NewAccountPageModel(IMessenger messenger, IPageFinder pageFinder, IApplicationState state, IBreedFacade breedFacade,
            IAlviVelDatabase database, IModalService modalService, IAlviVelApiService alvivelApiService, INavigationAnimationService navigationService,
            IPushRegistrationUpdaterService pushRegistrationUpdaterService, ICrossAutofillManager autofillManager, ISignInNavigator signInNavigator)
            : base (messenger, pageFinder, state, breedFacade, database, modalService, alvivelApiService, navigationService,
                  pushRegistrationUpdaterService, signInNavigator)
        {
            _autofillManager = autofillManager;

            // All three inputs start as empty strings rather than null.
            Password = ConfirmationPassword = Email = string.Empty;

            FocusPasswordCommand = new BaseCommand(t => FocusPassword());
            VerifyDetailsCommand = new BaseCommand(t => VerifyDetailsAndGoToAgreement());
        }

        public ICommand VerifyDetailsCommand { get; }
        public ICommand FocusPasswordCommand { get; }

        public override void OnAppearing()
        {
            ShowKeyboard = true;

            // Clearing errors on every appearance means that coming back from a later page shows a
            // form with no messages.
            ShowError = ShowErrorTitle = VerifyRequired = false;
            EmailError = string.Empty;
            ConfirmationPasswordError = PasswordError = string.Empty;

            RedirectPassword = null;

            base.OnAppearing();
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();

            // The keyboard flags are dropped before Commit, so no field asks for focus once the
            // page is gone.
            ShowKeyboard = ShowPasswordKeyboard = ShowConfirmationPasswordKeyboard = false;

            _autofillManager
                .Commit();
        }

        private async Task VerifyDetailsAndGoToAgreement()
        {
            // Trimmed before validation, so both the validated email and the forwarded email have
            // no surrounding spaces.
            Email = Email?.Trim();

            // Validation runs first, so the network check happens only for input that passes.
            if (!IsValid() || !await NetworkConnectionAvailable())
            {
                return;
            }

            await _navigationService.Push<AccountAgreementPageModel>(model => model.Init(Email, Password));
        }

        private Task FocusPassword()
        {
            // Focuses the first empty password field: the password if it is blank, else the
            // confirmation if it is blank, else neither.
            if (string.IsNullOrWhiteSpace(Password))
            {
                ShowPasswordKeyboard = true;
            }
            else if (string.IsNullOrWhiteSpace(ConfirmationPassword))
            {
                ShowConfirmationPasswordKeyboard = true;
            }

            return Task.CompletedTask;
        }

        #region Validation

        private bool IsValid()
        {
            // Cleared first, so a mismatch that has since been fixed no longer shows its message.
            ConfirmationPasswordError = null;

            // Base validation always runs, so its field errors appear even when the passwords
            // differ. A mismatch returns false whatever the base result. The string comparison is
            // exact and case-sensitive, so "Abc" and "abc" fail.
            var result = base.IsValid();

            if (ConfirmationPassword == Password)
            {
                return result;
            }
            else
            {
                ConfirmationPasswordError = AuthResources.CreateAccountPasswordsDifferentError;
                return false;
            }
        }
        #endregion

    }
}
