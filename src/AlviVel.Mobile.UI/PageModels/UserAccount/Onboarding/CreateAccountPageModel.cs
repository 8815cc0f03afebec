/*
 * Runs the create-account step on top of the shared user-account base model. The create command
 * trims the entries, validates the email and both passwords, checks the network, and asks the API
 * service for a new account. An empty id means failure: its errors are shown, or
 * WeKnowYouPageModel is pushed for a duplicate username. A real id goes into application state
 * before the email confirmation page is pushed. OnAppearing clears the form only when
 * ConfirmEmailPageModel says to reset.
 */
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Facades.Breeds;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Notification.Registration;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Validators;
using AlviVel.Mobile.Utilities.Exceptions;
using AlviVel.Mobile.Utilities.Extensions;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Logging;
using AlviVel.Maybe;
using AlviVel.Xamvvm.Core;
using static AlviVel.Common.Logging.LogEntry;

namespace AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding
{
    using AlviVelException = AlviVel.Mobile.Utilities.Exceptions.AlviVelException;

    public class CreateAccountPageModel : UserAccountBasePageModel
    {
        public CreateAccountPageModel(IMessenger messenger,
            IPageFinder pageFinder,
            IApplicationState state,
            IBreedFacade breedFacade,
            IAlviVelDatabase database,
            IModalService modalService,
            IAlviVelApiService alvivelApiService,
            INavigationAnimationService navigationService,
            IPushRegistrationUpdaterService pushRegistrationUpdaterService,
            ISignInNavigator signInNavigator)
            : base(
                messenger,
                pageFinder,
                state,
                breedFacade,
                database,
                modalService,
                alvivelApiService,
                navigationService,
                pushRegistrationUpdaterService,
                signInNavigator)
        {
            FocusPasswordCommand = BaseCommand.FromTask(_ => FocusPassword());
            CreateAccountCommand = BaseCommand.FromTask(_ => CreateAccount());
            ViewTermsOfUseCommand = BaseCommand.FromAction(_ => _openUrlService.NewAccountTerms());
            ViewPrivacyPolicyCommand = BaseCommand.FromAction(_ => _openUrlService.NewAccountPrivacyPolicy());
        }

        public ICommand CreateAccountCommand { get; }
        public ICommand FocusPasswordCommand { get; }
        public ICommand ViewTermsOfUseCommand { get; }
        public ICommand ViewPrivacyPolicyCommand { get; }

        /// <summary>
        /// The second password entry is the base page's confirmation password, so
        /// CreateAccountNextEnabled follows it.
        /// </summary>
        public string PasswordAgain
        {
            get => ConfirmationPassword;
            set
            {
                ConfirmationPassword = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Alias over the base ConfirmationPasswordError; the setter writes the base property and
        /// then calls OnPropertyChanged.
        /// </summary>
        public string PasswordAgainError
        {
            get => ConfirmationPasswordError;
            set
            {
                ConfirmationPasswordError = value;
                OnPropertyChanged();
            }
        }

        public bool ShowPasswordAgainKeyboard
        {
            get => ShowConfirmationPasswordKeyboard;
            set
            {
                ShowConfirmationPasswordKeyboard = value;
                OnPropertyChanged();
            }
        }

        public bool TermsOfUseAgreed
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public bool PrivacyPolicyUnderstood
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        private async Task CreateAccount()
        {
            // Holds any failure so the error modal is pushed from finally, after IsBusy is
            // cleared.
            Exception unexpected = null;

            Trim();
            // Invalid input and a missing connection both return before IsBusy is set, so these
            // exits leave no busy state to undo.
            if (IsValid() == false) return;

            if (await NetworkConnectionAvailable() == false) return;

            try
            {
                IsBusy = true;

                // Written back lower-cased, so state, navigation and error text all use this
                // normalised email.
                Email = Email.Trim().ToLower();
                Guid authId = await _service.CreateUserAccount(Email, Password.Trim());

                IsBusy = false;

                // An empty Guid means no account was made; the reasons come from the service's
                // AuthErrors.
                if (authId == Guid.Empty)
                {
                    // Old errors are cleared before new ones are appended. Appending with += to a
                    // null string works like appending to an empty one.
                    EmailError = string.Empty;
                    PasswordError = null;
                    PasswordAgainError = null;

                    if (_service.AuthErrors == null ||
                        _service.AuthErrors.Count == 0)
                    {
                        // An empty error list counts as unexpected. The throw is caught below,
                        // logged and shown through the error modal.
                        throw new AlviVelException("User account creation failed, server returned no errors", AlviVelException.ExternalCode.LegacyAuthenticationFailed);
                    }

                    var hasDuplicate = false;

                    // Each non-duplicate error is localised and appended on its own line, so
                    // errors A and B give "A", newline, "B", newline. A duplicate username only
                    // sets the flag and adds no text.
                    foreach (var err in _service.AuthErrors)
                    {
                        if (err.Code == Common.Legacy.Client.Auth.AuthErrorCode.DuplicateUsernameError)
                        {
                            hasDuplicate = true;
                        }
                        else
                        {
                            PasswordAgainError += GetLocalisedAuthError(err, Email) + Environment.NewLine;
                        }
                    }

                    if (hasDuplicate)
                    {
                        // The push comes after the loop, so any other errors were already
                        // appended.
                        await _navigationService.Push<WeKnowYouPageModel>(pm => pm.Init(Email));
                    }
                }
                else
                {
                    // On success the id and email are stored and the magic-code flag is set,
                    // before the confirmation page gets the email and password.
                    _state.AuthId = authId;
                    _state.Email = Email;

                    _state.VerifyMagicCode = true;
                    VerifyRequired = true;
                    await _navigationService.Push<ConfirmEmailPageModel>(pm => pm.Init(Email, Password));
                }
            }
            catch (Exception ex)
            {
                // Every exception from the try is logged and kept here, including the deliberate
                // throw above and navigation failures.
                L.Log(Error(this, LogData.Create(ex)));
                unexpected = ex;
            }
            finally
            {
                // This covers exits by exception; the earlier reset covers the normal path before
                // navigation.
                IsBusy = false;

                if (unexpected != null) await _modalService.PushErrorModal(unexpected, AlviVelException.ExternalCode.AccountCreationFailure, true);
            }
        }

        /// <summary>
        /// Requests the keyboard for the first blank password field: the password if it is blank,
        /// else the confirmation. If both are filled, nothing changes. Nothing is awaited, so a
        /// completed task is returned.
        /// </summary>
        private Task FocusPassword()
        {
            if (string.IsNullOrWhiteSpace(Password))
            {
                ShowPasswordKeyboard = true;
            }
            else if (string.IsNullOrWhiteSpace(PasswordAgain))
            {
                ShowPasswordAgainKeyboard = true;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// PasswordAgainError is cleared first so a fixed mismatch does not keep its old message.
        /// The base result goes to UserValidator, and when the passwords match, validator.Valid
        /// decides the result; a password rule failure itself only sets PasswordError.
        /// </summary>
        private bool IsValid()
        {
            PasswordAgainError = null;
            var valid = base.IsValid();

            var validator = new UserValidator(valid);
            var valPassResult = validator.ValidatePassword(Password);
            if (!valPassResult.IsValid)
            {
                PasswordError = valPassResult.Message;
            }

            // Ordinal, case-sensitive comparison: "abc" against "abd" sets the mismatch message
            // and returns false whatever the other checks found.
            if (PasswordAgain != Password)
            {
                PasswordAgainError = AuthResources.CreateAccountPasswordsDifferentError;
                return false;
            }

            return validator.Valid;
        }

        /// <summary>
        /// Only non-blank values are trimmed: "  pw " becomes "pw", while "   " or null is left as
        /// it is.
        /// </summary>
        private void Trim()
        {
            if (!string.IsNullOrWhiteSpace(Password)) Password = Password.Trim();
            if (!string.IsNullOrWhiteSpace(PasswordAgain)) PasswordAgain = PasswordAgain.Trim();
            if (!string.IsNullOrWhiteSpace(Email)) Email = Email.Trim();
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            ShowKeyboard = true;

            ShowErrorTitle = false;

            // Reset depends on a static flag on ConfirmEmailPageModel; when it is false, earlier
            // entries stay on the form.
            if (ConfirmEmailPageModel.ResetFields)
            {
                VerifyRequired = false;
                
                Email = EmailError = string.Empty;

                // A chained assignment runs from the right: PasswordError, then
                // PasswordAgainError, then PasswordAgain, each through its setter.
                PasswordAgain = PasswordAgainError = PasswordError = string.Empty;
                Password = string.Empty;

                TermsOfUseAgreed = false;
                PrivacyPolicyUnderstood = false;

                RedirectPassword = null;

                ShowError = false;
            }
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();
            // Clears the keyboard requests set by OnAppearing and FocusPassword.
            ShowKeyboard = false;
            ShowPasswordKeyboard = false;
            ShowPasswordAgainKeyboard = false;
        }
    }
}
