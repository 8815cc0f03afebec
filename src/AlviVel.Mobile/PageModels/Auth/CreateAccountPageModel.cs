/*
 * Runs account creation and the email verification wait that follows it. CreateAccount trims and
 * validates the fields, creates the account on the service, and on success stores AuthId, Email,
 * the consent flags and VerifyMagicCode in application state. WaitForVerifyAndSignIn then polls
 * the service every six seconds until the user is verified. After that it calls the inherited
 * SignIn, or sets PasswordRequired when no password is held. The same wait is started by
 * CreateAccount, by VerifyPasswordCommand, and by NavigationPushed, which resumes a pending
 * verification saved in state. All of them share one _cts, which is cancelled on pop, dispose and
 * CancelCreateAccount.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Legacy.Client.Auth;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Logging;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Utilities;
using AlviVel.Mobile.Validators;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Auth
{
    public class CreateAccountPageModel : AuthBasePageModel
    {
        /// <summary>
        /// Replaced on every WaitForVerifyAndSignIn call, so a cancel only reaches the most
        /// recently started wait.
        /// </summary>
        private CancellationTokenSource _cts;

        public CreateAccountPageModel() : this(AlviVelIoC.Resolve<IApplicationState>(),
            AlviVelIoC.Resolve<IAlviVelApiService>(),
            AlviVelIoC.Resolve<IMessenger>(),
            AlviVelIoC.Resolve<ICultureAccessor>())
        {
        }

        public CreateAccountPageModel(IApplicationState state, IAlviVelApiService service, IMessenger messenger,
            ICultureAccessor localize) : base(state, service, messenger)
        {
            CreateAccountCommand = BaseCommand.FromTask(f => CreateAccount());
            ResendCodeCommand = BaseCommand.FromTask(f => ResendVerifyCode());
            VerifyPasswordCommand = BaseCommand.FromTask(f => VerifyPassword());
            CancelCreateCommand = BaseCommand.FromAction(f => CancelCreateAccount());
            // The culture is read each time the command runs, not at construction.
            ViewTermsOfUseCommand = BaseCommand.FromAction(f => OpenUrlHelper.AlviVelTerms(localize.GetCurrentCulture()));
            ViewPrivacyPolicyCommand = BaseCommand.FromAction(f => OpenUrlHelper.AlviVelPrivacyPolicy(localize.GetCurrentCulture()));

            // Runs last so the prefilled Email is set after the commands exist.
            PreFillFields();
        }

        public bool PasswordRequired
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public bool TermsOfUseAgreed
        {
            get => GetField<bool>();
            set
            {
                // Each consent setter recomputes AllTermsConfirmed, which is true only while both
                // boxes are ticked.
                SetField(value);
                CheckAllTermsAgreed(); 
            }
        }

        public bool PrivacyPolicyUnderstood
        {
            get => GetField<bool>();
            set
            {
                SetField(value);
                CheckAllTermsAgreed(); 
            }
        }

        public bool AllTermsConfirmed
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public string PasswordAgain
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string PasswordAgainError
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public ICommand ResendCodeCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand CancelCreateCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand CreateAccountCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand VerifyPasswordCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand ViewTermsOfUseCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand ViewPrivacyPolicyCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public override void NavigationPopped()
        {
            base.NavigationPopped();

            // Leaving the page ends any verification polling.
            StopWaitingForVerification();
        }
        
        /// <summary>
        /// This is async void, so exceptions are caught here. CheckUserStateAndWaitForVerify
        /// handles its own errors, so this catch mainly covers failures in showing its error page.
        /// The finally cancels _cts once the wait has ended, whichever way it ended.
        /// </summary>
        public override async void NavigationPushed()
        {
            base.NavigationPushed();

            try
            {
                await CheckUserStateAndWaitForVerify();
            }
            catch (Exception e)
            {
                L.Log(LogEntry.Error(this, LogData.Create(e, "Unexpected exception when running the user code verification loop")));
            }
            finally
            {
                StopWaitingForVerification();
            }
        }

        /// <summary>
        /// Declared with new, not override, so the inherited SignIn still calls the base check
        /// without the PasswordAgain rule. The base check runs first, filling EmailError and
        /// PasswordError, and its result seeds the validator. A mismatch is only checked once
        /// PasswordAgain passes validation, and it returns false directly.
        /// </summary>
        private new bool IsValid()
        {
            PasswordAgainError = null;

            var userValidator = new UserValidator(base.IsValid());
            var passwordResult = userValidator.ValidatePassword(PasswordAgain);

            if (!passwordResult.IsValid)
            {
                PasswordAgainError = passwordResult.Message;
            }
            else if (PasswordAgain != Password)
            {
                PasswordAgainError = AlviVel.Mobile.Resources.AuthResources.CreateAccountPasswordsDifferentError;
                return false;
            }

            return userValidator.Valid;
        }

        /// <summary>
        /// Null or all-whitespace values are skipped, so Trim never runs on null. Assigning
        /// Password here also updates RedirectPassword.
        /// </summary>
        private void Trim()
        {
            if (!string.IsNullOrWhiteSpace(Password))
            {
                Password = Password.Trim();
            }

            if (!string.IsNullOrWhiteSpace(PasswordAgain))
            {
                PasswordAgain = PasswordAgain.Trim();
            }

            if (!string.IsNullOrWhiteSpace(Email))
            {
                Email = Email.Trim();
            }
        }

        private void CheckAllTermsAgreed()
        {
            AllTermsConfirmed = TermsOfUseAgreed && PrivacyPolicyUnderstood;
        }

        private async Task CreateAccount()
        {
            Exception unexpected = null;

            Trim();

            if (!IsValid())
            {
                return;
            }

            if (!await NetworkConnectionAvailable())
            {
                return;
            }

            // Runs after validation and the network check and before any account request.
            await CheckAndUploadLegacyActivityBlocks();

            try
            {
                IsBusy = true;

                // Try creating the user on the service
                Guid authId = await _service.CreateUserAccount(Email.Trim(), Password.Trim());

                IsBusy = false;

                // An empty Guid means the service refused the account. The three field errors are
                // reset before the returned errors are written into them.
                if (authId == Guid.Empty)
                {
                    EmailError = string.Empty;
                    PasswordError = null;
                    PasswordAgainError = null;

                    // The throw is caught below and opens the error page with
                    // CreateAccountFailureNoErrors as its code.
                    if (_service.AuthErrors == null || _service.AuthErrors.Count == 0)
                    {
                        throw new AlviVelException("User account creation failed, server returned no errors",
                            AlviVelException.ExternalCode.CreateAccountFailureNoErrors);
                    }

                    // A DuplicateUserName error is collected separately. Every other error is
                    // appended to PasswordAgainError, one per line.
                    bool duplicated = false;
                    foreach (var error in _service.AuthErrors)
                    {
                        if (error.Code == AuthErrorCode.DuplicateUserName)
                        {
                            duplicated = true;
                        }
                        else
                        {
                            PasswordAgainError += GetLocalisedAuthError(error, Email) + Environment.NewLine;
                        }
                    }

                    if (duplicated)
                    {
                        // Upgrading users get an alert showing their legacy id that can open the
                        // upgrade help page. Others get the duplicate message appended after the
                        // other errors.
                        if (_state.IsUpgradingFromV1())
                        {
                            L.Log(LogEntry.Warn(this, LogData.Create($"V1 upgrade user attempted duplicate account creation for {Email} and Legacy ID {_state.LegacyUserId}/{_state.LegacyEmailAddress}/{_state.LegacyFirstName}/{_state.LegacyLastName}")));

                            await Task.Delay(333);

                            var openHelp = await Dialogs.DisplayAlert(
                                Resources.AuthResources.CreateAccountAccountAlreadyExistsDuringUpgradeAlertTitle,
                                string.Format(Resources.AuthResources.CreateAccountAccountAlreadyExistsDuringUpgradeAlertContent, _state.LegacyUserId),
                                Resources.AuthResources.CreateAccountAccountAlreadyExistsDuringUpgradeAlertButtonAccept,
                                Resources.AuthResources.CreateAccountAccountAlreadyExistsDuringUpgradeAlertButtonCancel);

                            if (openHelp)
                            {
                                OpenUrlHelper.AlviVelUpgradeHelp();
                            }
                        }
                        else
                        {
                            PasswordAgainError += AlviVel.Mobile.Resources.AuthResources.IdentityErrorDuplicateUserName;
                        }
                    }
                }
                else
                {
                    // Saving these in state, with VerifyMagicCode true, is what lets
                    // CheckUserStateAndWaitForVerify resume the wait later.
                    _state.AuthId = authId;
                    _state.Email = Email;
                    _state.TermsOfUseAgreedTo = TermsOfUseAgreed;
                    _state.PrivacyPolicyUnderstood = PrivacyPolicyUnderstood;
                    // Cache the verify starter into Prefs - this will let the magic code get picked up when the app next starts
                    _state.VerifyMagicCode = true;
                    VerifyRequired = true;

                    // Start waiting for the user input
                    await WaitForVerifyAndSignIn(authId);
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
                    // Errors fall back to code 1201 unless a AlviVelException supplies its own.
                    await this.PushModalPageAsNewInstanceAsync<ErrorPageModel>(m =>
                    {
                        int code = 1201;
                        if (unexpected is AlviVelException alvivelException)
                        {
                            code = (int)alvivelException.Code;
                        }

                        m.Report(unexpected.Message, code);
                    });
                }
            }
        }

        /// <summary>
        /// Creates the new token source before polling starts. A resumed wait sets only Email, not
        /// Password, so an empty Password leads to the PasswordRequired prompt.
        /// VerifyPasswordCommand then runs this method again.
        /// </summary>
        private async Task WaitForVerifyAndSignIn(Guid authId)
        {
            _cts = new CancellationTokenSource();

            bool verified = await CheckForVerification(authId);

            if (verified)
            {
                // User wasn't signed in - handle their event as the password wasn't cached from a send
                if (string.IsNullOrEmpty(Password))
                {
                    PasswordRequired = true;
                }
                else
                {
                    await SignIn();
                }
            }
        }
            

        /// <summary>
        /// Returns true at once when no verification is pending. SignIn sets that flag to false on
        /// success. Otherwise the loop ends only on verification (true) or cancellation (false),
        /// because the attempt counter is reset and never passes the maximum. Exceptions from
        /// IsUserVerified are not caught here.
        /// </summary>
        private async Task<bool> CheckForVerification(Guid authId)
        {
            // If there's no waiting and we're not verified already then we need to wait until someone presses the submit code button
            if (!_state.VerifyMagicCode)
            {
                return true;
            }

            try
            {
                // Enter a retry loop - the user could be sleeping or doing something else
                int maxAttempts = 10;
                int attempts = 1;

                while (!_cts.Token.IsCancellationRequested && attempts <= maxAttempts)
                {
                    // A Verifying lifecycle message is sent before every check.
                    _messenger.Send(new AppLifecycleMessage {Result = AppLifecycleMessage.Status.Verifying});

                    L.Log(LogEntry.Debug(this,  $"Checking if user with {authId} is verified..."));

                    if (await _service.IsUserVerified(authId))
                    {
                        return true;
                    }
                    else
                    {
                        // The first retry alert follows ten failed checks, that is nine six-second
                        // delays. The counter then restarts at 1 and is incremented after the
                        // delay, so every later alert comes after nine more checks.
                        if (attempts == maxAttempts)
                        {
                            // User may be waiting for a while, lets be friendly
                            L.Log(LogEntry.Debug(this, $"All {maxAttempts} verify attempts exhausted."));

                            await Dialogs.DisplayAlert(
                                AlviVel.Mobile.Resources.AuthResources.CreateAccountWaitingForEmailConfirmationAlertTitle,
                                AlviVel.Mobile.Resources.AuthResources.CreateAccountWaitingForEmailConfirmationAlertContent,
                                AlviVel.Mobile.Resources.CommonResources.DialogRetry);
                            
                            attempts = 1;
                        }

                        L.Log(LogEntry.Debug(this, "Not verified, wait 6 seconds and retry"));
                        // Cancelling the token during this delay throws TaskCanceledException,
                        // which is caught below and makes the method return false. A cancel during
                        // the alert or the service call is only seen at the next loop check.
                        await Task.Delay(6000, _cts.Token);

                        attempts++;
                    }
                }
            }
            catch (TaskCanceledException e)
            {
                L.Log(LogEntry.Debug(this, e.Message));
            }

            return false;
        }

        /// <summary>
        /// Resumes the wait only when state holds VerifyMagicCode, a non-empty AuthId and an email.
        /// Otherwise it does nothing. Failures are reported with the fallback code 1204.
        /// </summary>
        public async Task CheckUserStateAndWaitForVerify()
        {
            Exception unexpected = null;
            try
            {
                // Put the user back into startup mode
                if (_state.VerifyMagicCode && _state.AuthId != Guid.Empty && !string.IsNullOrEmpty(_state.Email))
                {
                    VerifyRequired = true;
                    Email = _state.Email;
                    await WaitForVerifyAndSignIn(_state.AuthId);
                }
            }
            catch (Exception e)
            {
                L.Log(LogEntry.Error(this, LogData.Create(e)));
                unexpected = e;
            }
            finally
            {
                if (unexpected != null)
                {
                    await this.PushModalPageAsNewInstanceAsync<ErrorPageModel>(m =>
                    {
                        int code = 1204;
                        if (unexpected is AlviVelException alvivelException)
                        {
                            code = (int) alvivelException.Code;
                        }

                        m.Report(unexpected.Message, code);
                    });
                }
            }
        }

        public async Task ResendVerifyCode()
        {
            Exception unexpected = null;
            try
            {
                IsBusy = true;

                // Uses the AuthId from state, so it also works for a verification resumed from
                // state.
                await _service.ResendVerifyCode(_state.AuthId);
            }
            catch (Exception e)
            {
                L.Log(LogEntry.Error(this, LogData.Create(e)));
                unexpected = e;
            }
            finally
            {
                IsBusy = false;

                if (unexpected != null)
                {
                    await this.PushModalPageAsNewInstanceAsync<ErrorPageModel>(m =>
                    {
                        // 1205 is the fallback code unless an AlviVelException supplies its own.
                        int code = 1205;
                        if (unexpected is AlviVelException alvivelException)
                        {
                            code = (int) alvivelException.Code;
                        }

                        m.Report(unexpected.Message, code);
                    });
                }
            }
        }

        private async Task VerifyPassword()
        {
            await WaitForVerifyAndSignIn(_state.AuthId);
        }

        /// <summary>
        /// The log runs before ResetFields because ResetFields empties Email. The loop is cancelled
        /// before state is cleared, and exceptions are only logged.
        /// </summary>
        public void CancelCreateAccount()
        {
            try
            {
                LogWhenUserTapsChangeEmail();

                ResetFields();

                _cts?.Cancel();
                _state.Clear();
            }
            catch (Exception e)
            {
                L.Log(LogEntry.Error(this, LogData.Create(e)));
            }
        }

        private void ResetFields()
        {
            VerifyRequired = PasswordRequired = false;
            // Setting Password to empty also sets RedirectPassword to empty, and the line below
            // then sets it to null.
            Email = EmailError = PasswordError = PasswordAgainError = Password = PasswordAgain = string.Empty;
            // These setters also drive AllTermsConfirmed back to false.
            TermsOfUseAgreed = PrivacyPolicyUnderstood = false;
            RedirectPassword = null;
        }

        public void StopWaitingForVerification()
        {
            _cts?.Cancel();
        }

        private void PreFillFields()
        {
            // Upgrade users should have a prefilled email address regardless - it's from their legacy a/c
            if (!_state.UpgradePreviouslyCompleted)
            {
                if (!string.IsNullOrEmpty(_state.LegacyEmailAddress))
                {
                    Email = _state.LegacyEmailAddress;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Disposal stops any polling still tied to this page.
            _cts?.Cancel();
        }

        private void LogWhenUserTapsChangeEmail()
        {
            // Upgrade users are logged with their legacy id, email and names. New users are logged
            // with the new email only.
            if (_state.IsUpgradingFromV1())
            {
                // Assume they're a legacy user before Change Email is tapped
                L.Log(LogEntry.Debug(this, LogData.Create("Upgrade user has requested Change Email during sign up", new
                {
                    NewEmail = Email,
                    _state.LegacyUserId,
                    _state.LegacyEmailAddress,
                    _state.LegacyFirstName,
                    _state.LegacyLastName
                })));
            }
            else
            {
                L.Log(LogEntry.Debug(this, LogData.Create("New user has requested Change Email during sign up", new
                {
                    NewEmail = Email,
                })));
            }
        }
    }
}
