/*
 * Modal sign-in page that hands credentials back to its caller instead of signing in itself. The
 * caller registers a TaskCompletionSource, and SignInNoCheck completes it with the trimmed email
 * and password, closes the modal and clears the fields. The completion source is static, so it is
 * shared by every instance, and the most recent registration wins.
 */
using AlviVel.Common.Logging;
using AlviVel.Common.Support;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Services.UI;
using AlviVel.Sdk;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Auth
{
    public class SignInModalPageModel : SignInPageModel, INotificationDialogPageModel
    {
        public SignInModalPageModel() : this(
            AlviVelIoC.Resolve<IApplicationState>(),
            AlviVelIoC.Resolve<IAlviVelApiService>(),
            AlviVelIoC.Resolve<IMessenger>()
            ) { }

        public SignInModalPageModel(IApplicationState state, IAlviVelApiService service, IMessenger messenger)
            : base(state, service, messenger)
        {
            // Replaces the command set by the base constructor, so the button completes the
            // caller's task rather than signing in.
            SignInButtonCommand = BaseCommand.FromTask(t => SignInNoCheck());
        }

        private static TaskCompletionSource<UserCredentials> _signIntaskComplete;

        public void SetModalCompletionSource<TResult>(TaskCompletionSource<TResult> taskCompletion)
        {
            // Completion sources of any other result type are ignored and leave the stored one
            // unchanged.
            if (taskCompletion is TaskCompletionSource<UserCredentials> specificCompletion)
            {
                _signIntaskComplete = specificCompletion;
            }
        }

        [SuppressMessage("Design", "CA1031:Do not catch general exception types",
            Justification = "None of our business what they pop over the network. " +
                            "App must never crash, has impact on individuals.")]
        public async Task SignInNoCheck()
        {
            if (!IsValid()) { return; }

            if (!await NetworkConnectionAvailable()) { return; }

            try
            {
                IsBusy = true;

                Email cleanedEmail = new Email(Email.Trim());
                // When RedirectPassword is null or empty the trimmed Password is passed on; a
                // RedirectPassword with text is used instead, trimmed.
                var password = string.IsNullOrEmpty(RedirectPassword) ? Password.Trim() : RedirectPassword.Trim();

                // If no source was registered, or it has already completed, this throws. The
                // exception is logged below, and the modal stays open with its fields kept.
                _signIntaskComplete.SetResult(new UserCredentials(cleanedEmail, password));

                // navigate back to where we came... nothing else!
                await this.PopModalPageAsync(animated: true);
                // The fields are cleared only after the result is delivered and the modal closes.
                Email = "";
                Password = "";
            }
            catch (Exception e)
            {
                L.Log(LogEntry.Error(this, LogData.Create(e)));
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
