/*
 * Holds the sign-in flow shared by the auth page models. It validates Email and Password, gets
 * credentials from the API service, and copies the identity and OAuth tokens into application
 * state. It then reads the server settings and resets the navigation root to the main menu or to
 * onboarding. Every Password write is mirrored into the static RedirectPassword, and SignIn uses
 * that value instead of the typed password when it is not empty. Validation and credential
 * failures show up as field errors, exceptions open an ErrorPageModel modal, and every
 * unsuccessful SignIn ends by signing the service out.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Legacy.Client.Auth;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Facades.Breeds;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Validators;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Auth
{
    public class AuthBasePageModel : AlviVelPageModel
    {
        /// <summary>
        /// Shared by every instance. The Password setter writes it, SignIn reads it in preference
        /// to Password, and it is set to null after credentials are obtained and by
        /// CreateAccountPageModel.ResetFields.
        /// </summary>
        public static string RedirectPassword;

        protected IApplicationState _state;
        protected IAlviVelApiService _service;
        protected IMessenger _messenger;

        public AuthBasePageModel() : this(AlviVelIoC.Resolve<IApplicationState>(),
            AlviVelIoC.Resolve<IAlviVelApiService>(),
            AlviVelIoC.Resolve<IMessenger>())
        {
        }

        public AuthBasePageModel(IApplicationState state, IAlviVelApiService alvivelApiService, IMessenger messenger)
        {
            _state = state;
            _service = alvivelApiService;
            _messenger = messenger;

            // A failed pop is swallowed, so cancelling never surfaces an error.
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

            // Stale errors are cleared first, and the current Email is handed on so the
            // forgot-password page starts prefilled.
            ForgotPasswordLinkCommand = BaseCommand.FromTask(async (p) =>
            {
                PasswordError = EmailError = null;

                await this.PushPageFromCacheAsync<ForgotPasswordPageModel>(m => { m.InitialEmailFromSignIn(Email); });
            });
        }

        /// <summary>
        /// Both errors are cleared, then both fields are always checked even when the email fails,
        /// so both messages can show at once. The result is the validator's own Valid flag rather
        /// than a combination made here.
        /// </summary>
        protected bool IsValid()
        {
            PasswordError = EmailError = null;

            var userValidator = new UserValidator();
            var emailResult = userValidator.ValidateEmail(Email);

            if (!emailResult.IsValid)
            {
                EmailError = emailResult.Message;
            }

            var passwordResult = userValidator.ValidatePassword(Password);

            if (!passwordResult.IsValid)
            {
                PasswordError = passwordResult.Message;
            }

            return userValidator.Valid;
        }

        public string AuthId
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string Email
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string Password
        {
            get => GetField<string>();
            set
            {
                SetField(value);
                // Any assignment, including the trimmed one inside SignIn, also overwrites the
                // static RedirectPassword.
                RedirectPassword = value;
            }
        }

        public string EmailError
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string PasswordError
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public bool VerifyRequired
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public ICommand ForgotPasswordLinkCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        /// <summary>
        /// Returns false with no error page when validation or the network check fails. Otherwise
        /// the result is true only after credentials were stored, the root page was reset and the
        /// Authed message was sent.
        /// </summary>
        public async Task<bool> SignIn()
        {
            Exception unexpected = null;
            bool signInSuccess = false;

            if (!IsValid())
            {
                return false;
            }

            if (!await NetworkConnectionAvailable())
            {
                return false;
            }

            try
            {
                IsBusy = true;

                // Use the email and the password on CreateAccountPage or the Redirect Password
                Email = Email.Trim();
                // When RedirectPassword is null or empty the typed Password is trimmed and kept.
                // Otherwise RedirectPassword is used, trimmed.
                Password = string.IsNullOrEmpty(RedirectPassword) ? Password.Trim() : RedirectPassword.Trim();

                // Log the user in
                IAuthCredentials creds = await SignInToAlviVel();
                // A null result means SignInToAlviVel has already written field errors. The
                // success flag stays false, so the finally block signs out and no error page
                // opens.
                if (creds != null)
                {
                    _state.AuthId = creds.AuthId;
                    _state.Email = Email;
                    _state.VerifyMagicCode = false;

                    _state.OAuthAccessToken = creds.AccessToken;
                    _state.OAuthAccessTokenExpiry = creds.AccessTokenExpiryUtc;
                    _state.OAuthRefreshToken = creds.RefreshToken;

                    // Clearing this makes the next sign-in use the typed password again.
                    RedirectPassword = null;

                    _service.Clear();

                    // Any exception thrown here, such as the breed load failure, leaves the tokens
                    // already written to state while the finally block still signs the service
                    // out.
                    bool validUser = await CheckForValidUser();

                    IsBusy = false;

                    if (validUser)
                    {
                        // A valid user goes to the main menu. Otherwise, when the settings report
                        // an empty user id, onboarding becomes the new root.
                        await XamvvmCore.CurrentFactory.SetNewRootAndResetAsync<PageModels.Menu.SideMenuDogLoadingNavigationPageModel>();
                    }
                    else
                    {
                        await XamvvmCore.CurrentFactory.SetNewRootAndResetAsync<PageModels.Onboarding.AboutMeNavigationPageModel>();
                    }

                    VerifyRequired = false;

                    // Let the rest of the app know the user has logged in successfully
                    AlviVelIoC.Resolve<IMessenger>().Send(new AppLifecycleMessage {Result = AppLifecycleMessage.Status.Authed});

                    signInSuccess = true;
                }
            }
            catch (Exception e)
            {
                L.Log(LogEntry.Error(this, LogData.Create(e)));
                unexpected = e;
            }
            finally
            {
                // This covers rejected credentials and any caught exception alike.
                if (!signInSuccess)
                {
                    _service?.SignOut();
                }
            }

            IsBusy = false;

            if (unexpected != null)
            {
                await this.PushModalPageAsNewInstanceAsync<ErrorPageModel>(m =>
                {
                    // 1201 is the fallback code. A AlviVelException supplies its own code
                    // instead.
                    int code = 1201;
                    // A breed load failure, for example, reports DogBreedInitialLoadFailure
                    // instead of 1201.
                    if (unexpected is AlviVelException alvivelException)
                    {
                        code = (int) alvivelException.Code;
                    }

                    m.Report(unexpected.Message, code);
                });
            }

            return signInSuccess;
        }

        /// <summary>
        /// Returns the service credentials, or null after filling error fields. A null AuthErrors
        /// gives the fallback message tagged E1602. A list of errors is appended to PasswordError
        /// one per line, so two errors give "A\nB\n". An empty list is only logged and leaves
        /// PasswordError as IsValid left it.
        /// </summary>
        protected async Task<IAuthCredentials> SignInToAlviVel()
        {
            // Try getting a token for the V2 services.
            var v2Credentials = await _service.SignIn(Email, Password);
            if (v2Credentials == null)
            {
                if (_service.AuthErrors == null || _service.AuthErrors.Count == 0)
                {
                    // The exception is built only to be logged, not thrown.
                    var exception = new AlviVelException("Sign in failure, no errors returned",
                        AlviVelException.ExternalCode.SignInFailureNoErrors);
                    L.Log(LogEntry.Error(this, LogData.Create(exception, "Sign in failed with no errors returned from Identity Server", new object[] { Email })));
                }

                if (_service.AuthErrors == null)
                {
                    PasswordError = $"{AlviVel.Mobile.Resources.AuthResources.IdentityErrorFallback} (E1602)";
                }
                else
                {
                    // An empty string rather than null is assigned here, while the messages
                    // themselves go under the password.
                    EmailError = string.Empty;
                    foreach (var error in _service.AuthErrors)
                    {
                        PasswordError += GetLocalisedAuthError(error, Email) + Environment.NewLine;
                    }
                }
            }

            return v2Credentials;
        }

        protected async Task<bool> CheckForValidUser()
        {
            bool hasUser = false;

            // Find and validate the user on the service
            var settings = await _service.GetSettings();
            // A Guid.Empty user id means no user is registered yet, so the method returns false
            // and both lookups are skipped.
            if (settings.LoggedInUserId != Guid.Empty)
            {
                await FindAndStoreUser(settings.LoggedInUserId);
                await FindAndStoreBreeds();

                // The result is true even when FindAndStoreUser found no user and left UserId
                // unchanged.
                hasUser = true;
            }

            return hasUser;
        }

        public async Task FindAndStoreUser(Guid remoteUserId)
        {
            var user = await _service.GetUser(remoteUserId);

            // When GetUser returns null, state is left untouched and no error is raised.
            if (user != null)
            {
                _state.UserId = remoteUserId;
            }
        }

        public async Task FindAndStoreBreeds()
        {
            var breeds = await AlviVelIoC.Resolve<IBreedFacade>().Get();

            // An empty list or a count of exactly 3 is treated as a failed load and thrown, which
            // SignIn reports through the error page.
            if (!breeds.Any() || breeds.Count == 3)
            {
                throw new AlviVelException("Error downloading breeds from service",
                    AlviVelException.ExternalCode.DogBreedInitialLoadFailure);
            }
        }
    }
}
