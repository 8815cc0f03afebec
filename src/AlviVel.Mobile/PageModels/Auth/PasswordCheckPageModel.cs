/*
 * Page model that re-checks a known user's password and restores the signed-in session. SignIn
 * validates input, checks the network, trims the fields, and requests credentials through the base
 * class. Non-null credentials replace the stored auth state and tokens and clear the API service's
 * cached state. A valid user then triggers a ReAuthed message and closes the modal. Any thrown
 * exception, including the one for a missing user account, is logged and then shown on an error
 * page. The forgot-password command opens that page with the current email prefilled.
 */
using AlviVel.Common.Legacy.Client.Auth;
using AlviVel.Common.Logging;
using AlviVel.Common.Support;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Auth
{
    public class PasswordCheckPageModel : AuthBasePageModel
    {
        /// <summary>
        /// The parameterless constructor resolves the state, API service and messenger from the
        /// container.
        /// </summary>
        public PasswordCheckPageModel() : this(
            AlviVelIoC.Resolve<IApplicationState>(),
            AlviVelIoC.Resolve<IAlviVelApiService>(),
            AlviVelIoC.Resolve<IMessenger>()
            ) { }

        public PasswordCheckPageModel(IApplicationState state, IAlviVelApiService service, IMessenger messenger)
           : base(state, service, messenger)
        {
            // The email is prefilled from the application state, so the user only supplies the
            // password.
            Email = _state.Email;

            SignInButtonCommand = BaseCommand.FromTask(t => SignIn());

            ForgotPasswordLinkCommand = BaseCommand.FromTask(async p =>
            {
                await this.PushPageFromCacheAsync<ForgotPasswordPageModel>((model) =>
                {
                    model.InitialEmailFromCheckPassword(Email);
                });
            });
        }

        [SuppressMessage("Design", "CA1031:Do not catch general exception types",
            Justification = "None of our business what they pop over the network. " +
                            "App must never crash, has impact on individuals.")]
        public async Task SignIn()
        {
            System.Exception unexpected = null;
            if (!IsValid()) { return; }

            // These two early returns happen before the try, so they show no error page.
            if (!await NetworkConnectionAvailable()) { return; }

            try
            {
                IsBusy = true;

                // A null Email or Password throws NullReferenceException here. The exception is
                // caught below and reported with the fallback code.
                Email = Email.Trim();
                Password = Password.Trim();

                //Sign in to the email associated with the current session and check for 
                //any user associated with the verified id.
                var creds = await SignInToAlviVel();
                // Null credentials skip everything in the block. The method then ends with IsBusy
                // cleared and no error page.
                if (creds != null)
                {
                    // Previous auth fields are cleared first, so no tokens from an earlier session
                    // survive alongside the new ones.
                    _state.ClearAuthOnly();
                    _state.AuthId = creds.AuthId;
                    _state.Email = Email;
                    _state.VerifyMagicCode = false;
                    _state.OAuthAccessToken = creds.AccessToken;
                    _state.OAuthAccessTokenExpiry = creds.AccessTokenExpiryUtc;
                    _state.OAuthRefreshToken = creds.RefreshToken;

                    // The service is cleared after the state holds the new tokens, so later API
                    // calls start from the refreshed session.
                    _service.Clear();

                    bool result = await CheckForValidUser();
                    // Busy is cleared before the message and navigation so the page is idle while
                    // it closes.
                    IsBusy = false;
                    if (result)
                    {
                        _messenger.Send(new AppLifecycleMessage
                        {
                            Result = AppLifecycleMessage.Status.ReAuthed
                        });
                        try
                        {
                            // A failure while closing the modal is swallowed, so a successful
                            // re-authentication never ends on the error page.
                            await this.PopModalPageAsync(animated: true);
                        }
                        catch
                        {
                        }
                        // The finally block still runs after this return, but with no recorded
                        // exception it shows nothing.
                        return;
                    }

                    // Thrown inside the try on purpose, so it is logged and reported with its own
                    // code through the finally block.
                    throw new AlviVelException("After password check, the user does not have a user account",
                        (AlviVelException.ExternalCode.PasswordCheckUserAccountFailure));
                }
            }
            catch (Exception e)
            {
                L.Log(LogEntry.Error(this, LogData.Create(e)));
                unexpected = e;
            }
            finally
            {
                IsBusy = false;
                // Only a recorded exception leads to the error page. The page is awaited inside
                // finally, after IsBusy is cleared.
                if (unexpected != null)
                {
                    await this.PushModalPageAsNewInstanceAsync<ErrorPageModel>(model =>
                    {
                        // Used when the exception is not a AlviVelException and carries no code
                        // of its own.
                        int errorCode = 1206;
                        if (unexpected is AlviVelException)
                        {
                            errorCode = (int)((AlviVelException)unexpected).Code;
                        }
                        model.Report(unexpected.Message, errorCode, true);

                    }, animated: true);
                }
            }
        }

        public ICommand SignInButtonCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }
    }
}
