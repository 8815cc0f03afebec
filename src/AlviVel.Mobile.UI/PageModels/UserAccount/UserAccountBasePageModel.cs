/*
 * Shared base for the account pages: it holds the bound email and password fields, validates them
 * and runs the sign-in flow. ExecuteSignIn calls SignIn, which gets credentials from
 * SignInToAlviVel and then calls CheckForValidUser, which reads the service settings and loads the
 * user and breeds before navigating either to the signed-in page or to onboarding. On any failure
 * inside its try block, SignIn's finally step signs out and wipes application state and the local
 * database. The Email and Password setters keep the sign-in button's enabled state, the modal
 * titles and the static RedirectPassword in step with every edit.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Legacy.Client.Auth;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Validation;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Facades.Breeds;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Notification.Registration;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.PageModels.UserAccount.NavigationPageModels;
using AlviVel.Mobile.Utilities.Exceptions;
using AlviVel.Xamvvm.Core;
using AlviVel.Mobile.UI.Services.Validators;
using UserValidator = AlviVel.Mobile.UI.Services.Validators.UserValidator;
using AlviVel.Mobile.UI.PageModels.UserAccount.Auth;

namespace AlviVel.Mobile.UI.PageModels.UserAccount
{
    using AlviVelException = AlviVel.Mobile.Utilities.Exceptions.AlviVelException;

    public class UserAccountBasePageModel : AlviVelPageModel
    {
        /// <summary>
        /// Global property sets each time a value is changed in the password entry field.
        /// During a normal sign in flow (from the sign in screen), this property is unused.
        /// However, if a user is invited a 'return to the beginning of app' event can occur,
        /// causing a redirect to the Sign In screen. If a redirect happens, it is terminating,
        /// meaning if the user quits the app during the redirect, the only way back in is to
        /// login again. So seamlessly redirecting during the middle of a sign in flow is an
        /// impossibility. Because of this, changes on the password field are covered by a global
        /// static, in the base page model, and cached. Then, if a redirect is experienced the
        /// cached password is assigned to the new Sign In page, and the sign in flow continues.
        /// </summary>
        public static string RedirectPassword;

        protected readonly IMessenger _messenger;
        protected readonly IPageFinder _pageFinder;
        protected readonly IApplicationState _state;
        protected readonly IBreedFacade _breedFacade;
        protected readonly IAlviVelDatabase _database;
        protected readonly IAlviVelApiService _service;
        protected readonly IModalService _modalService;
        protected readonly INavigationAnimationService _navigationService;
        private readonly IPushRegistrationUpdaterService _pushRegistrationUpdaterService;
        private readonly ISignInNavigator _signInNavigator;

        public UserAccountBasePageModel(IMessenger messenger, IPageFinder pageFinder, IApplicationState state, IBreedFacade breedFacade, IAlviVelDatabase database,
            IModalService modalService, IAlviVelApiService alvivelApiService, INavigationAnimationService navigationService, IPushRegistrationUpdaterService pushRegistrationUpdaterService, ISignInNavigator signInNavigator)
        {
            _messenger = messenger;
            _pageFinder = pageFinder;
            _state = state;
            _breedFacade = breedFacade;
            _database = database;
            _modalService = modalService;
            _service = alvivelApiService;
            _navigationService = navigationService;
            _pushRegistrationUpdaterService = pushRegistrationUpdaterService;
            _signInNavigator = signInNavigator;

            UseNavigationAnimation = true;

            CancelCommand = new BaseCommand(async p =>
            {
                await _navigationService.Pop(true);
            });

            // The can-execute check reads SignInButtonEnabled, and that property's setter raises
            // CanExecuteChanged, so the bound button follows every edit of the email and password
            // fields.
            SignInCommand = new BaseCommand(async t =>
            {
                await ExecuteSignIn();
            },
            t =>
                CanExecuteSignIn());

            // Both error texts are cleared before leaving, and the current Email is handed to the
            // forgot-password model through InitialEmailFromSignIn.
            ForgotPasswordCommand = new BaseCommand(async p =>
            {
                PasswordError = EmailError = null;
                await _navigationService.Push<ForgotPasswordPageModel>(model => model.InitialEmailFromSignIn(Email));
            });
        }

        /// <summary>
        /// Wraps SignIn with the running indicator and a disabled button, which makes the command's
        /// can-execute false during the attempt; SignIn's own finally block also resets both flags,
        /// and these lines set them again afterwards.
        /// </summary>
        public async Task ExecuteSignIn()
        {
            ShowPatch = false;

            SignInCommandRunning = true;
            SignInButtonEnabled = false;
            await SignIn();
            SignInButtonEnabled = true;
            SignInCommandRunning = false;
        }

        /// <summary>
        /// Runs both checks without stopping at the first failure, so email and password errors can
        /// show together, and returns true only when both pass. An error code the switch doesn't
        /// recognise leaves that field's error null. The sign-in path uses IsValidSignInCredentials
        /// instead.
        /// </summary>
        protected bool IsValid()
        {
            EmailError = null;
            PasswordError = null;

            UserValidator validator = new UserValidator();

            ValidationResult emailValidation = validator.ValidateEmail(Email);
            if (!emailValidation.IsValid)
            {
                SetEmailError(emailValidation);
            }

            ValidationResult passwordValidation = validator.ValidatePassword(Password);
            if (!passwordValidation.IsValid)
            {
                switch (passwordValidation.Error)
                {
                    case UserValidatorError.UserPasswordInvalidError:
                        PasswordError = ValidatorResources.UserPasswordInvalidError;
                        break;
                    case UserValidatorError.UserPasswordMissingError:
                        PasswordError = ValidatorResources.UserPasswordMissingError;
                        break;
                    default:
                        PasswordError = null;
                        break;
                }
            }

            return emailValidation.IsValid && passwordValidation.IsValid;
        }

        /// <summary>
        /// This is the check SignIn uses: it clears both error texts but validates only the email,
        /// so the password gets no client-side check on that path.
        /// </summary>
        public bool IsValidSignInCredentials()
        {
            PasswordError = null;
            EmailError = null;
            UserValidator userValidator = new UserValidator();
            ValidationResult emailValidation = userValidator.ValidateEmail(Email);
            if (!emailValidation.IsValid)
            {
                SetEmailError(emailValidation);
            }
            return emailValidation.IsValid;
        }

        /// <summary>
        /// Maps a validator error to the email error text; any other code clears it.
        /// </summary>
        public void SetEmailError(ValidationResult validationResult)
        {
            switch (validationResult.Error)
            {
                case UserValidatorError.UserEmailInvalidError:
                    EmailError = ValidatorResources.UserEmailInvalidError;
                    break;
                case UserValidatorError.UserEmailMissingError:
                    EmailError = ValidatorResources.UserEmailMissingError;
                    break;
                default:
                    EmailError = null;
                    break;
            }
        }

        /// <summary>
        /// Returns early when the email fails validation or no network is available, and because
        /// that check sits before the try block, no reset runs in that case. Inside try,
        /// signInSuccess turns true only after credentials, the user lookup, navigation, the login
        /// message and the push registration have all finished. A null credential or any exception
        /// therefore leaves it false, and the finally block wipes state and the database.
        /// </summary>
        public async Task SignIn()
        {
            bool signInSuccess = false;
            ShowError = false;

            // The Email and Password setters recompute SignInButtonEnabled, so its value is saved
            // before the trims below and put back afterwards.
            bool signInButtonEnabled = SignInButtonEnabled;
            // Email must be non-null here, since it is trimmed directly, unlike Password.
            Email = Email.Trim();
            // A cached RedirectPassword wins over the bound Password. Assigning Password also
            // writes the trimmed value back into RedirectPassword through its setter.
            Password = string.IsNullOrEmpty(RedirectPassword) ? Password?.Trim() : RedirectPassword.Trim();
            SignInButtonEnabled = signInButtonEnabled;

            if (!IsValidSignInCredentials() || !await NetworkConnectionAvailable())
            {
                SignInCommandRunning = false;
                return;
            }

            try
            {
                // If an earlier attempt left IsInSignInFlow set, its state and database are reset
                // before this attempt marks the flow as started.
                await ClearPreviouslyInProgressSignInIfExists();

                _state.IsInSignInFlow = true;

                IsBusy = true;

                IAuthCredentials credentials = await SignInToAlviVel();
                // A null result means the service rejected the sign-in. SignInToAlviVel has
                // already set the error display, and the finally block still resets the app.
                if (credentials != null)
                {
                    // Identity and tokens go into application state before the settings and user
                    // calls below.
                    _state.AuthId = credentials.AuthId;
                    _state.Email = Email; //INFO only sensible to save new email address when we have been at the login web page successfully
                    _state.VerifyMagicCode = false;
                    _state.OAuthAccessToken = credentials.AccessToken;
                    _state.OAuthAccessTokenExpiry = credentials.AccessTokenExpiryUtc;
                    _state.OAuthRefreshToken = credentials.RefreshToken;

                    // The cached password is dropped only once credentials are in hand, so a
                    // redirect earlier in the flow can still reuse it.
                    RedirectPassword = null;

                    _service.Clear(); //INFO clear access token from web view. for xamarin.forms login.

                    bool hasUser = await CheckForValidUser();

                    IsBusy = false;

                    // When the settings hold no logged-in user id, the AboutMe navigation page
                    // becomes the new root in place of the signed-in page.
                    if (hasUser)
                    {
                        await _signInNavigator.NavigateToSignedInPage();
                    }
                    else
                    {
                        await ((IBaseFactoryNavigation)XamvvmCore.CurrentFactory).SetNewRootAndResetAsync<AboutMeNavigationPageModel>();
                    }

                    _messenger.Send(new AppLifecycleMessage() { Result = AppLifecycleMessage.Status.Login });
                    await _pushRegistrationUpdaterService.TryUpdateRegistration();

                    signInSuccess = true;
                    VerifyRequired = false;

                    SignInCommandRunning = false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including the one FindAndStoreBreeds throws, are logged and shown in
                // an error modal with the unidentified sign-in failure code; the reset then
                // follows in finally.
                L.Log(LogEntry.Error(this, LogData.Create(ex, "Sign in failed unexpectedly.")));
                await _modalService.PushErrorModal(ex, AlviVelException.ExternalCode.SignInFailureUnidentified);
            }
            finally
            {
                if (!signInSuccess)
                {
                    await ResetApplicationForFailedSignIn();
                }
                SignInCommandRunning = false;
                SignInButtonEnabled = true;
                IsBusy = false;
            }

        }

        /// <summary>
        /// SignIn sets IsInSignInFlow to true at the start of each attempt, so finding it still
        /// true here means an earlier attempt's data may remain, and that data is wiped first.
        /// </summary>
        private async Task ClearPreviouslyInProgressSignInIfExists()
        {
            if (_state.IsInSignInFlow)
            {
                await ResetApplicationForFailedSignIn();
            }
        }


        /// <summary>
        /// Signs out of the service, clears application state, then clears and re-initialises the
        /// local database; the null check covers only the service.
        /// </summary>
        private async Task ResetApplicationForFailedSignIn()
        {
            _service?.SignOut();
            _state.Clear();
            await _database.Clear();
            await _database.Init();
        }
        /// <summary>
        /// Returns the service's credentials or null. On null it logs an error only when the
        /// service reported no auth errors, then puts the sign-in error title on all three modal
        /// titles; the reported auth errors themselves aren't turned into text here.
        /// </summary>
        protected async Task<IAuthCredentials> SignInToAlviVel()
        {
            IAuthCredentials credentials = await _service.SignIn(Email, Password);
            if (credentials == null)
            {
                if (_service.AuthErrors == null || _service.AuthErrors.Count == 0)
                {
                    AlviVelException alviVelException = new AlviVelException("Sign in failure, no errors returned", AlviVelException.ExternalCode.SignInFailureWithoutErrors);
                    L.Log(LogEntry.Error(this, LogData.Create(alviVelException, "Sign in failed with no errors returned from Identity Server", Email)));
                }
                SignInModalTitle = PasswordCheckModalTitle = ConfirmEmailOrPasswordCheckModalTitle = AuthResources.SignInErrorTitle;
                ShowError = true;
                ShowErrorTitle = true;
                SignInCommandRunning = false;
            }

            return credentials;
        }

        /// <summary>
        /// Returns true when the settings carry a non-empty LoggedInUserId, after the user and the
        /// breeds have been loaded. An empty id returns false without loading anything. Exceptions
        /// from these calls propagate to SignIn.
        /// </summary>
        protected async Task<bool> CheckForValidUser()
        {
            bool hasUser = false;
            var settings = await _service.GetSettings();
            if (settings.LoggedInUserId != Guid.Empty)
            {
                await FindAndStoreUser(settings.LoggedInUserId);
                await FindAndStoreBreeds();
                hasUser = true;
            }

            return hasUser;
        }

        /// <summary>
        /// Stores the id only when the service finds the user. A null user returns quietly, and
        /// CheckForValidUser still reports true.
        /// </summary>
        public async Task FindAndStoreUser(Guid remoteUserId)
        {
            var user = await _service.GetUser(remoteUserId);
            if (user == null)
                return;

            _state.UserId = remoteUserId;
        }

        /// <summary>
        /// Checks the breed list and throws when it is empty or holds exactly three entries; this
        /// method doesn't keep the list. The exception makes SignIn show an error and reset.
        /// </summary>
        public async Task FindAndStoreBreeds()
        {
            var results = await _breedFacade.Get();
            if (!results.Any() || results.Count == 3)
                throw new AlviVelException("Error downloading breeds from service", AlviVelException.ExternalCode.UpdateBreeds);
        }

        public bool CanExecuteSignIn()
        {
            return SignInButtonEnabled;
        }

        /// <summary>
        /// Only the fallback text exists for identity errors, so every code shows it; the code and
        /// description are logged with the address they were returned for.
        /// </summary>
        protected string GetLocalisedAuthError(AuthError err, string emailAddress)
        {
            // err may be null; the null-conditional access then logs an empty code and description
            // instead of throwing.
            L.Log(LogEntry.Warn(this, LogData.Create($"Identity returned auth error '{err?.Code}/{err?.Description}' for user: {emailAddress}")));

            return AuthResources.IdentityErrorFallback;
        }

        public ICommand ForgotPasswordCommand { get => GetField<ICommand>(); set => SetField<ICommand>(value); }

        /// <summary>
        /// These computed properties raise no change of their own, so the Email, Password and
        /// ConfirmationPassword setters name them for notification.
        /// </summary>
        public bool ForgotPasswordNextButtonEnabled { get => !string.IsNullOrWhiteSpace(Email); }
        /// <summary>
        /// True only when all three fields hold non-whitespace text; for example, Email and
        /// Password filled with ConfirmationPassword a single space gives false.
        /// </summary>
        public bool CreateAccountNextEnabled { get => !string.IsNullOrWhiteSpace(Email) && !string.IsNullOrWhiteSpace(Password) && !string.IsNullOrWhiteSpace(ConfirmationPassword); }

        /// <summary>
        /// Each edit also resets SignInModalTitle, replacing an error title set by SignInToAlviVel,
        /// and recomputes SignInButtonEnabled from both fields.
        /// </summary>
        public string Email { get => GetField<string>(); set { SetField<string>(value, () => Email, () => CreateAccountNextEnabled, () => ForgotPasswordNextButtonEnabled); SignInModalTitle = AuthResources.SignInTitle; SignInButtonEnabled = !string.IsNullOrWhiteSpace(Email) && !string.IsNullOrWhiteSpace(Password); } }
        public string EmailError { get => GetField<string>(); set => SetField<string>(value); }
        /// <summary>
        /// Besides the button, titles and verify button, each edit stores the raw value in the
        /// static RedirectPassword, so the cached password follows the latest entry on whichever
        /// instance it was typed.
        /// </summary>
        public string Password { get => GetField<string>(); set { SetField<string>(value, () => Password, () => CreateAccountNextEnabled); SignInButtonEnabled = !string.IsNullOrWhiteSpace(Email) && !string.IsNullOrWhiteSpace(Password); SignInModalTitle = AuthResources.SignInTitle; PasswordCheckModalTitle = AuthResources.PasswordCheckTitle; VerifyPasswordButtonEnabled = !string.IsNullOrWhiteSpace(Password); RedirectPassword = value; } }
        public string ConfirmationPassword { get => GetField<string>(); set => SetField<string>(value, () => ConfirmationPassword, () => CreateAccountNextEnabled); }
        public string ConfirmationPasswordError { get => GetField<string>(); set => SetField<string>(value); }
        public string PasswordError { get => GetField<string>(); set => SetField<string>(value); }
        public string SignInModalTitle { get => GetField<string>(); set => SetField<string>(value); }
        public string PasswordCheckModalTitle { get => GetField<string>(); set => SetField<string>(value); }
        public string ConfirmEmailOrPasswordCheckModalTitle { get => GetField<string>(); set => SetField<string>(value); }

        public bool ShowError { get => GetField<bool>(); set => SetField<bool>(value); }
        public bool ShowErrorTitle { get => GetField<bool>(); set => SetField<bool>(value); }
        public bool ShowKeyboard { get => GetField<bool>(); set => SetField<bool>(value); }
        public bool ShowPasswordKeyboard { get => GetField<bool>(); set => SetField<bool>(value); }
        public bool ShowConfirmationPasswordKeyboard { get => GetField<bool>(); set => SetField<bool>(value); }
        public bool ShowPassword { get => GetField<bool>(); set => SetField<bool>(value); }
        public bool ShowPatch { get => GetField<bool>(); set => SetField<bool>(value); }

        /// <summary>
        /// Raising CanExecuteChanged here keeps the sign-in command's enabled state in step.
        /// SignInCommand must already hold a BaseCommand before this setter runs, because of the
        /// cast.
        /// </summary>
        public bool SignInButtonEnabled { get => GetField<bool>(); set { SetField<bool>(value); ((BaseCommand)SignInCommand).RaiseCanExecuteChanged(); } }
        public bool SignInCommandRunning { get => GetField<bool>(); set => SetField<bool>(value); }
        public bool VerifyRequired { get => GetField<bool>(); set => SetField<bool>(value); }
        public bool VerifyPasswordButtonEnabled { get => GetField<bool>(); set => SetField<bool>(value); }

        public ICommand SignInCommand { get => GetField<ICommand>(); set => SetField<ICommand>(value); }
    }

}
