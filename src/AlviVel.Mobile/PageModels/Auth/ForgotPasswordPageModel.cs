/*
 * Handles the email-only password reset screen. The email is validated and the trimmed value is
 * sent to ResetPassword. On success a PasswordRecoveryMessage is sent, a confirmation alert is
 * shown, Email is cleared and the page is popped. When the service rejects the request, each
 * localised error is listed under the email field. An exception, or a rejection that returns no
 * errors, opens an ErrorPageModel with fallback code 1501. Opening from the check-password flow
 * turns CanChangeEmail off, while opening from sign-in leaves it on.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Logging;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Validators;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Auth
{
    public class ForgotPasswordPageModel : AlviVelPageModel
    {
        public ForgotPasswordPageModel()
        {
            // Editing is allowed by default, and only InitialEmailFromCheckPassword turns it off.
            CanChangeEmail = true;

            // A failed pop is swallowed.
            CancelCommand = BaseCommand.FromTask(async (p) =>
            {
                try
                {
                    await this.PopPageAsync();
                }
                catch
                {
                }
            });

            RecoverPasswordCommand = BaseCommand.FromTask((p) => RecoverPassword());
        }

        public void InitialEmailFromCheckPassword(string email)
        {
            CanChangeEmail = false;
            Email = email;
        }

        public void InitialEmailFromSignIn(string email)
        {
            Email = email;
        }

        /// <summary>
        /// Only the email is validated, and a stale EmailError is cleared first.
        /// </summary>
        private bool IsValid()
        {
            EmailError = null;

            var userValidator = new UserValidator();
            var emailResult = userValidator.ValidateEmail(Email);

            if (!emailResult.IsValid)
            {
                EmailError = emailResult.Message;
            }

            return userValidator.Valid;
        }

        private async Task RecoverPassword()
        {
            Exception unexpected = null;

            if (!IsValid())
            {
                return;
            }

            if (!await NetworkConnectionAvailable())
            {
                return;
            }

            try
            {
                IsBusy = true;

                // Try resetting the password on the service
                var alvivel = AlviVelIoC.Resolve<IAlviVelApiService>();

                // Only the value sent is trimmed. The Email shown in the alert and in the message
                // is left untrimmed.
                bool success = await alvivel.ResetPassword(Email.Trim());

                IsBusy = false;

                if (success)
                {
                    // Publish a message that a recovery email has been sent
                    AlviVelIoC.Resolve<IMessenger>().Send(new PasswordRecoveryMessage(Email));

                    // A short pause comes before the alert.
                    await Task.Delay(333);

                    // Show an acceptance alert
                    await Dialogs.DisplayAlert(
                        AuthResources.ForgotPasswordPasswordRecoveryAlertTitle,
                        string.Format(AuthResources.ForgotPasswordPasswordRecoveryAlertContent, Email),
                        CommonResources.DialogOk);

                    // Clear the email once the password email has sent
                    Email = string.Empty;

                    // Pop back to the sign in page
                    try
                    {
                        // A failed pop is swallowed, so success never opens the error page.
                        await this.PopPageAsync();
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // The throw is caught below and reports ForgotPasswordFailureNoErrors instead
                    // of 1501.
                    if (alvivel.AuthErrors == null || alvivel.AuthErrors.Count == 0)
                    {
                        throw new AlviVelException("Reset password failed, returned no errors",
                            AlviVelException.ExternalCode.ForgotPasswordFailureNoErrors);
                    }

                    EmailError = string.Empty;
                    foreach (var error in alvivel.AuthErrors)
                    {
                        // Errors are appended one per line after EmailError starts as an empty
                        // string.
                        EmailError += GetLocalisedAuthError(error, Email) + Environment.NewLine;
                    }
                }
            }
            catch (Exception e)
            {
                L.Log(LogEntry.Error(this, LogData.Create(e)));
                unexpected = e;
            }
            finally
            {
                // IsBusy is reset again here because a throw skips the earlier reset.
                IsBusy = false;

                if (unexpected != null)
                {
                    await this.PushModalPageAsNewInstanceAsync<ErrorPageModel>(m =>
                    {
                        // 1501 is the fallback code unless a AlviVelException supplies its own.
                        int code = 1501;
                        if (unexpected is AlviVelException alvivelException)
                        {
                            code = (int) alvivelException.Code;
                        }

                        m.Report(unexpected.Message, code);
                    });
                }
            }
        }

        public string Email
        {
            get => GetField<string>();
            set => SetField(value);
        }
        
        public bool CanChangeEmail
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public string EmailError
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public ICommand RecoverPasswordCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }
    }
}
