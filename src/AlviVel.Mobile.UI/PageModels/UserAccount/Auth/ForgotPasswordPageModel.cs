/*
 * Drives the forgot-password screen. The user confirms an email, RecoverPasswordCommand asks the
 * API service to send a reset, and on success the page moves on to the reminder-email page.
 * Callers pick the mode before the page shows. InitialiseFromPasswordCheck locks the email and
 * later returns to the password check. InitialEmailFromSignIn keeps the email editable and later
 * returns to sign-in. That choice is kept in ReturnToPasswordCheck and handed forward to
 * PasswordReminderEmailPageModel.Initialise, while failures are logged and shown through the modal
 * service.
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
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Notification.Registration;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.Utilities.Exceptions;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.UserAccount.Auth
{
    using AlviVelException = AlviVel.Mobile.Utilities.Exceptions.AlviVelException;

    public class ForgotPasswordPageModel : UserAccountBasePageModel
    {
        public ForgotPasswordPageModel(
            IMessenger messenger,
            IPageFinder pageFinder,
            IApplicationState state,
            IBreedFacade breedFacade,
            IAlviVelDatabase database,
            IModalService modalService,
            IAlviVelApiService alviVelApiService,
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
            alviVelApiService,
            navigationService,
            pushRegistrationUpdaterService,
            signInNavigator
        )
        {
            UseNavigationAnimation = true;

            // Email is editable by default; only InitialiseFromPasswordCheck turns this off.
            CanChangeEmail = true;

            CancelCommand =
                new BaseCommand(async (p) =>
                    await this.PopPageAsync(true));

            RecoverPasswordCommand =
                new BaseCommand((p) =>
                    RecoverPassword());
        }

        /// <summary>
        /// Set by the two initialise methods and passed on to the reminder page, which uses it to
        /// choose between the password-check and sign-in pages.
        /// </summary>
        private bool ReturnToPasswordCheck { get; set; }

        public bool CanChangeEmail
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public ICommand RecoverPasswordCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            this.ShowKeyboard = true;
        }

        public void InitialiseFromPasswordCheck(string email)
        {
            this.ReturnToPasswordCheck = true;
            this.CanChangeEmail = false;
            this.Email = email;
        }

        /// <summary>
        /// Leaves CanChangeEmail as the constructor set it, so the email stays editable here.
        /// </summary>
        public void InitialEmailFromSignIn(string email)
        {
            this.ReturnToPasswordCheck = false;
            this.Email = email;
        }

        async Task RecoverPassword()
        {
            // A blank email, credentials the base check rejects, or no network end the attempt
            // silently, before IsBusy is set.
            if (string.IsNullOrWhiteSpace(Email) || IsValidSignInCredentials() == false || await NetworkConnectionAvailable() == false)
                return;

            try
            {
                IsBusy = true;
                // The trimmed email goes to the API; a false result means the reset was refused,
                // as opposed to the call throwing.
                var success = await _service.ResetPassword(Email.Trim());
                IsBusy = false;
                if (success)
                {
                    _messenger.Send(new PasswordRecoveryMessage(this.Email));
                    // A fixed 333 ms pause sits between broadcasting the recovery message and
                    // pushing the reminder page.
                    await Task.Delay(333);
                    await this.PushPageAsNewInstanceAsync<PasswordReminderEmailPageModel>((p) => p.Initialise(Email, ReturnToPasswordCheck), true);
                }
                else
                {
                    // A refusal with no AuthErrors is turned into an exception so it reaches the
                    // catch below and shows the error modal; a refusal with errors only shows a
                    // generic message under the email field.
                    if (_service.AuthErrors == null || _service.AuthErrors.Count == 0)
                        throw new AlviVelException("Reset password failed, returned no errors", AlviVelException.ExternalCode.ReturnedNoResetPasswordErrors);

                    EmailError = AuthResources.IdentityErrorFallback;
                }
            }
            catch (Exception ex)
            {
                L.Log(LogEntry.Error(nameof(ForgotPasswordPageModel), LogData.Create(ex)));
                await _modalService.PushErrorModal(ex, AlviVelException.ExternalCode.ResetPasswordException, true);
            }
            finally
            {
                // Clears the busy flag on the success, refusal and exception paths alike.
                this.IsBusy = false;
            }
        }
    }
}
