/*
 * Backs the password-check screen, where the email comes from stored application state and the
 * user only enters a password. SignInToAlviVel performs the sign-in. Returned credentials replace
 * the auth values in IApplicationState and the API service is cleared. CheckForValidUser then
 * decides whether the modal closes after a WaitForReady lifecycle message or an error modal
 * appears. ExecuteSignIn wraps SignIn to disable the sign-in button for its duration, and SignIn's
 * finally block restores the flags however it ends. Forgot-password opens ForgotPasswordPageModel
 * with the email locked, so the recovery flow later returns here.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Logging;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Effects.Autofill;
using AlviVel.Mobile.UI.Facades.Breeds;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Notification.Registration;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.Utilities.Exceptions;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.UserAccount.Auth
{
    using AlviVelException = AlviVel.Mobile.Utilities.Exceptions.AlviVelException;

    public class PasswordCheckPageModel : UserAccountBasePageModel
    {
        private ICrossAutofillManager _autofillManager;

        public PasswordCheckPageModel(
            IMessenger messenger,
            IPageFinder pageFinder,
            IApplicationState state,
            IBreedFacade breedFacade,
            IAlviVelDatabase database,
            IModalService modalService,
            IAlviVelApiService alvivelApiService,
            ICrossAutofillManager autofillManager,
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
            _autofillManager = autofillManager;

            PasswordCheckModalTitle = AuthResources.PasswordCheckTitle;

            // Pre-fills the email from stored state at construction; OnAppearing does not refresh
            // it.
            Email = _state.Email;

            // CanExecuteSignIn decides when this command may run.
            SignInCommand =
                new BaseCommand(async (t) =>
                    await ExecuteSignIn(),
                    CanExecuteSignIn
                );

            FocusPasswordCommand =
                new BaseCommand(async (t) =>
                    await FocusPassword()
                );

            ForgotPasswordCommand =
                new BaseCommand(async (p) =>
                {
                    var forgotPasswordPage = this.GetPageAsNewInstance(typeof(ForgotPasswordPageModel));
                    // InitialiseFromPasswordCheck runs on the new page model before it shows,
                    // locking the email and marking this check page as the return target.
                    await this.PushPageAsync(forgotPasswordPage, (IBasePageModel pm) => ((ForgotPasswordPageModel)pm).InitialiseFromPasswordCheck(Email));
                });
        }

        public ICommand FocusPasswordCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public void SetupForm()
        {
            PasswordError = string.Empty;
            EmailError = string.Empty;
            ShowError = false;
        }

        /// <summary>
        /// Serves as the next step from the password field: an empty or blank password brings up
        /// the keyboard, anything else signs in straight away.
        /// </summary>
        public async Task FocusPassword()
        {
            if (string.IsNullOrWhiteSpace(Password))
                ShowPasswordKeyboard = true;
            else
                await ExecuteSignIn();
        }

        async Task ExecuteSignIn()
        {
            // The button stays disabled and SignInCommandRunning stays set until SignIn returns;
            // SignIn's own finally also resets both.
            ShowPatch = false;
            SignInCommandRunning = true;
            SignInButtonEnabled = false;
            await SignIn();
            SignInButtonEnabled = true;
            SignInCommandRunning = false;
        }

        async Task SignIn()
        {
            ShowError = false;
            // Email and Password are trimmed in place, so the values validated and sent are also
            // what the fields show afterwards.
            Email = Email.Trim();
            Password = Password.Trim();
            var hasValidSignInCredentials = IsValidSignInCredentials();

            if (hasValidSignInCredentials == false || await NetworkConnectionAvailable() == false)
            {
                SignInCommandRunning = false;
                return;
            }

            try
            {
                var credentials = await SignInToAlviVel();
                // A null result means the sign-in was refused; only the title switches to the
                // error title, and OnAppearing sets it back later.
                if (credentials is null)
                {
                    PasswordCheckModalTitle = AuthResources.SignInErrorTitle;
                    SignInCommandRunning = false;
                    return;
                }

                //Set up for new user
                _state.ClearAuthOnly();
                // Auth state has just been cleared and is now filled from the returned
                // credentials, so CheckForValidUser runs after the new tokens, auth id and email
                // are stored; VerifyMagicCode is switched off as part of this.
                _state.OAuthAccessToken = credentials.AccessToken;
                _state.OAuthAccessTokenExpiry = credentials.AccessTokenExpiryUtc;
                _state.OAuthRefreshToken = credentials.RefreshToken;
                _state.AuthId = credentials.AuthId;
                _state.Email = this.Email;
                _state.VerifyMagicCode = false;
                _service.Clear();

                var isValid = await CheckForValidUser();
                SignInCommandRunning = false;

                if (isValid)
                {
                    // The WaitForReady message is sent before the modal is popped.
                    _messenger.Send(new AppLifecycleMessage { Result = AppLifecycleMessage.Status.WaitForReady });
                    await _modalService.Pop(true);
                }
                else
                {
                    // Throwing here sends a missing user account into the same catch, log entry
                    // and error modal as any other sign-in failure.
                    throw new AlviVelException("After password check, the user does not have a user account", AlviVelException.ExternalCode.InvalidCredsUserNotFound);
                }
            }
            catch (Exception ex)
            {
                L.Log(LogEntry.Error(this, LogData.Create(ex, ex.Message)));
                await _modalService.PushErrorModal(ex, AlviVelException.ExternalCode.InvalidCredsSignInFailure, true);
            }
            finally
            {
                this.SignInCommandRunning = false;
                this.SignInButtonEnabled = true;
                // IsBusy is not set anywhere in SignIn, but is reset here as well.
                this.IsBusy = false;
            }
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            PasswordCheckModalTitle = AuthResources.PasswordCheckTitle;
            ShowPasswordKeyboard = true;
            ShowErrorTitle = false;
            // Each appearance starts with the sign-in button disabled, the password keyboard
            // requested and the title back from any earlier error title.
            SignInButtonEnabled = false;
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();
            ShowPasswordKeyboard = false;
            // Commit on the autofill manager runs every time the page disappears, after the
            // password keyboard is hidden.
            _autofillManager.Commit();
        }
    }
}
