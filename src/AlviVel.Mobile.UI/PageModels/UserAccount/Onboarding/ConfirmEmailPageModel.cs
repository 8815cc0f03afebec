/*
 * Keeps the sign-up flow on the confirm-email step until the server reports the address as
 * verified, then signs the user in or asks for a password. Pushing the page, or the
 * verify-password command, runs CheckUserStateAndWaitForVerify, which reads Email, AuthId and
 * VerifyMagicCode from the shared application state and starts a polling loop guarded by _cts.
 * Popping the page or choosing to change the email cancels that token; the change-email path also
 * clears the state and raises the static ResetFields flag. Failures are logged and shown through
 * the modal service with a per-step error code.
 */
using AlviVel.Common.Logging;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models.Base;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Facades.Breeds;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Notification.Registration;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Utilities;
using AlviVel.Mobile.Utilities.Exceptions;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using AlviVel.Mobile.UI.PageModels.UserAccount.NavigationPageModels;

namespace AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding
{
    using AlviVelException = AlviVel.Mobile.Utilities.Exceptions.AlviVelException;

    public class ConfirmEmailPageModel : UserAccountBasePageModel
    {
        /// <summary>
        /// Null until the first polling run, which is why the cancel sites use ?. Each run replaces
        /// it, so Cancel reaches only the most recent loop.
        /// </summary>
        private CancellationTokenSource _cts;

        public ConfirmEmailPageModel(IMessenger messenger, IPageFinder pageFinder, IApplicationState state, IBreedFacade breedFacade,
            IAlviVelDatabase database, IModalService modalService, IAlviVelApiService alvivelApiService, INavigationAnimationService navigationService,
            IPushRegistrationUpdaterService pushRegistrationUpdaterService, ISignInNavigator signInNavigator)
            : base (messenger, pageFinder, state, breedFacade, database, modalService, alvivelApiService, navigationService,
                  pushRegistrationUpdaterService, signInNavigator)
        {
            ResendCodeCommand = new BaseCommand(async _ => await ResendVerifyCode());
            VerifyPasswordCommand = new BaseCommand(async _ => await VerifyPassword());
            CancelCreateCommand = new BaseCommand(async _ => await CancelCreateAccount());

            // The password-reminder title is applied only when the base ShowErrorTitle flag is
            // false at construction.
            if (!ShowErrorTitle)
                ConfirmEmailOrPasswordCheckModalTitle = AuthResources.PasswordReminderTitle;

            // Starts from the email already in application state; Init and the state check
            // overwrite it later.
            Email = _state.Email;
        }

        /// <summary>
        /// Set when the user asks to change the email, so the create-account page clears what was
        /// typed; a new confirmation (Init) clears it again.
        /// </summary>
        public static bool ResetFields { get; private set; }

        public bool PasswordRequired { get => GetField<bool>(); set => SetField(value); }
        public bool ResendCodeCommandRunning { get => GetField<bool>(); set => SetField(value); }
        public ICommand VerifyPasswordCommand { get; }
        public ICommand ResendCodeCommand { get; }
        public ICommand CancelCreateCommand { get; }

        /// <summary>
        /// async void, so nothing awaits this; CheckUserStateAndWaitForVerify catches its own
        /// exceptions and reports them in a modal.
        /// </summary>
        public override async void NavigationPushed()
        {
            base.NavigationPushed();

            await CheckUserStateAndWaitForVerify();
        }

        public override void NavigationPopped()
        {
            base.NavigationPopped();

            // Cancelling makes the pending six-second delay throw, which ends the polling loop
            // once the page leaves the stack.
            _cts?.Cancel();
        }

        /// <summary>
        /// Records the email in both application state and this model. An empty password here means
        /// a later successful verification asks for one instead of signing in.
        /// </summary>
        public void Init(string email, string password)
        {
            ResetFields = false;
            _state.Email = Email = email;
            Password = password;
        }

        private async Task WaitForVerifyAndSignIn(Guid authId)
        {
            // Must be set before CheckForVerification, which reads _cts.Token on every pass.
            _cts = new CancellationTokenSource();

            var verified = await CheckForVerification(authId);

            if (verified)
            {
                // With no password to sign in with, verification only raises PasswordRequired and
                // switches the modal title.
                if (string.IsNullOrEmpty(Password))
                {
                    PasswordRequired = true;
                    ConfirmEmailOrPasswordCheckModalTitle = AuthResources.CreateAccountSecurityTitle;
                }
                else
                {
                    await SignIn();
                }
            }
        }

        private async Task<bool> CheckForVerification(Guid authId)
        {
            // When magic-code verification is off, the address counts as verified without calling
            // the API.
            if (!_state.VerifyMagicCode)
                return true;

            try
            {
                // The counter only decides when to show the waiting alert; the loop itself runs
                // until the user is verified or the token is cancelled.
                var maxAttempts = 10;
                var attempt = 1;

                while (!_cts.Token.IsCancellationRequested && attempt <= maxAttempts)
                {
                    // A Backgrounded lifecycle message is sent before every server check.
                    _messenger.Send(new AppLifecycleMessage { Result = AppLifecycleMessage.Status.Backgrounded });

                    L.Log(LogEntry.Debug(this, $"Checking if user with {authId} is verified..."));

                    var result = await _service.IsUserVerified(authId);

                    if (result)
                        return true;

                    // At the tenth failed check the user must dismiss a retry alert before polling
                    // goes on. The counter is set to 1 and the increment below makes it 2, so
                    // later alerts come after every nine further checks.
                    if (attempt == maxAttempts)
                    {
                        L.Log(LogEntry.Debug(this, $"All {maxAttempts} verify attempts exhausted."));

                        await Dialogs.DisplayAlert(AuthResources.CreateAccountWaitingForEmailConfirmationAlertTitle,
                            AuthResources.CreateAccountWaitingForEmailConfirmationAlertContent, CommonResources.DialogRetry);

                        attempt = 1;
                    }

                    L.Log(LogEntry.Debug(this, $"Not verified, wait 6 seconds and retry"));
                    // Example: nine six-second waits between the first ten checks give about 54
                    // seconds before the first alert. Cancelling the token throws
                    // TaskCanceledException here.
                    await Task.Delay(6 * 1000, _cts.Token);

                    attempt++;
                }
            }
            catch (TaskCanceledException tcex)
            {
                L.Log(LogEntry.Debug(this, tcex.Message));
            }

            // Reached only after cancellation, so a cancelled wait never signs in.
            return false;
        }

        public async Task CheckUserStateAndWaitForVerify()
        {
            Exception unexpected = null;
            try
            {
                // All three values are needed to poll; when any is missing nothing happens and no
                // error is shown.
                if (_state.VerifyMagicCode && _state.AuthId != Guid.Empty && !string.IsNullOrEmpty(_state.Email))
                {
                    VerifyRequired = true;
                    Email = _state.Email;

                    await WaitForVerifyAndSignIn(_state.AuthId);
                }
            }
            catch (Exception ex)
            {
                L.Log(LogEntry.Error(this, LogData.Create(ex)));
                unexpected = ex;
            }
            finally
            {
                // The modal is awaited from finally, after the exception has been logged, using
                // code ConfirmEmail1204.
                if (unexpected != null)
                    await _modalService.PushErrorModal(unexpected, AlviVelException.ExternalCode.ConfirmEmail1204);
            }
        }

        public async Task ResendVerifyCode()
        {
            Exception unexpected = null;
            try
            {
                IsBusy = true;
                ResendCodeCommandRunning = true;

                // Keeps the busy flags raised for at least half a second before the resend request
                // is sent.
                await Task.Delay(500);

                await _service.ResendVerifyCode(_state.AuthId);
            }
            catch (Exception ex)
            {
                L.Log(LogEntry.Error(this, LogData.Create(ex)));
                unexpected = ex;
            }
            finally
            {
                // The flags are cleared even when the request fails, before the ConfirmEmail1205
                // modal is awaited.
                IsBusy = false;
                ResendCodeCommandRunning = false;

                if (unexpected != null)
                    await _modalService.PushErrorModal(unexpected, AlviVelException.ExternalCode.ConfirmEmail1205);
            }
        }

        private async Task VerifyPassword()
        {
            // Marks sign-in as running, then repeats the state check and polling, which signs in
            // with whatever Password now holds.
            SignInCommandRunning = true;

            await CheckUserStateAndWaitForVerify();
        }

        private async Task CancelCreateAccount()
        {
            try
            {
                LogWhenUserTapsChangeEmail();

                // Cancel before clearing: the loop polls with the AuthId it was handed, so without
                // cancelling it would keep checking the old account.
                _cts?.Cancel();
                _state.Clear();
                ResetFields = true;

                // When this flow's navigation page is the application's main page, it is replaced
                // by the cached start navigation page instead of popping.
                if (Application.Current.MainPage is BaseNavigationPage<ConfirmEmailNavigationPageModel>)
                    Application.Current.MainPage = this.GetPageFromCache<StartNavigationPageModel>() as NavigationPage;
                else
                    await _navigationService.Pop();
            }
            catch (Exception ex)
            {
                // Errors here are only logged; no modal is shown.
                L.Log(LogEntry.Error(this, LogData.Create(ex)));
            }
        }

        private void LogWhenUserTapsChangeEmail()
        {
            L.Log(LogEntry.Debug(this, LogData.Create("New user has requested Change Email during sign up",
                new { Email })));
        }
    }
}
