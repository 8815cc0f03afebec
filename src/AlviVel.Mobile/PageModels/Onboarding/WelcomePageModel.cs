/*
 * Drives the welcome screen, where the user chooses to sign in or create an account. One sign-in
 * page and one create-account page are built at construction, and those same instances are pushed
 * each time a command runs. The page also listens for EmailVerifiedMessage. When the message's
 * AuthId matches the one in application state, it reads the VerifyMagicCode flag on the main
 * thread and, if the flag is set, pushes the create-account page again. Users upgrading from V1
 * are flagged for the view, and their legacy details are logged.
 */
using AlviVel.Common.Logging;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels.Auth;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;
using static AlviVel.Common.Logging.LogEntry;

namespace AlviVel.Mobile.PageModels.Onboarding
{
    public class WelcomePageModel : AlviVelPageModel
    {
        private readonly IBasePage<SignInPageModel> _signInPage;
        private readonly IBasePage<CreateAccountPageModel> _createPage;
        private readonly IMessenger _messenger;
        private readonly IApplicationState _state;

        public WelcomePageModel() : this(IoC.AlviVelIoC.Resolve<IMessenger>(), IoC.AlviVelIoC.Resolve<IApplicationState>())
        {
        }

        public WelcomePageModel(IMessenger messenger, IApplicationState state)
        {
            _messenger = messenger;
            _state = state;
            SignInCommand = BaseCommand.FromTask(t => ShowSignInPage());
            CreateAccountCommand = BaseCommand.FromTask(t => ShowCreateAccountPage());

            // Built once here, so repeated taps and the email verified path all push these same
            // page instances.
            _signInPage = this.GetPageAsNewInstance<SignInPageModel>();
            _createPage = this.GetPageAsNewInstance<CreateAccountPageModel>();

            _messenger.Subscribe<EmailVerifiedMessage>(this, HandleEmailVerifiedMessage);

            // Checked only once, at construction, so a later change in state is not reflected in
            // IsV1UpgradeFlow.
            IsV1UpgradeFlow = _state.IsUpgradingFromV1();
            if (IsV1UpgradeFlow)
            {
                L.Log(Warn(this, LogData.Create("User shown the V1->V2 upgrade flow", new
                {
                    LegacyUserId = _state.LegacyUserId,
                    LegacyEmailAddress = _state.LegacyEmailAddress,
                    LegacyFirstName = _state.LegacyFirstName,
                    LegacyLastName = _state.LegacyLastName                    
                })));
            }
        }

        private void HandleEmailVerifiedMessage(object sender, EmailVerifiedMessage message)
        {
            try
            {
                // Resolves application state from the container at call time and does not use the
                // injected _state field.
                var state = IoC.AlviVelIoC.Resolve<IApplicationState>();
                if (message.AuthId == state.AuthId)
                {
                    CheckIfUserVerifying();
                }
                else
                {
                    L.Log(Warn(this, LogData.Create("AuthId passed in message does not match AuthId in state or not verifying magic code", new
                    {
                        AuthIdInMessage = message.AuthId,
                        AuthIdInState = state.AuthId
                    })));
                    // Caught just below, so a mismatch is logged twice, first as a warning and
                    // then as an error, and never leaves the handler.
                    throw new AlviVelException("AuthId passed in message does not match AuthId in state or not verifying magic code", AlviVelException.ExternalCode.VerifyAccountAuthIdMismatch);                        
                }                    
            }
            catch (Exception ex)
            {
                L.Log(Error(this, LogData.Create(ex, "Unexpected error when handling an email verified message")));
            }
        }        

        public void CheckIfUserVerifying()
        {
            // Everything here is marshalled to the main thread, because this block may push a
            // page.
            Device.BeginInvokeOnMainThread(async () =>
            {
                bool isVerifying;
                try
                {
                    var state = IoC.AlviVelIoC.Resolve<IApplicationState>();
                    isVerifying = state.VerifyMagicCode;
                }
                catch (Exception ex)
                {
                    L.Log(Error(this, LogData.Create(ex, "Error when checking if user is verifying")));
                    // A failure while reading the flag is treated as not verifying, so no page is
                    // pushed.
                    isVerifying = false;
                }

                try
                {
                    // Waits 100 ms before checking the flag. Any error from the push is swallowed
                    // by the empty catch.
                    await Task.Delay(100);
                    if (isVerifying)
                    {
                        await this.PushPageAsync<WelcomePageModel, CreateAccountPageModel>(_createPage);
                    }
                }
                catch { }
            });
        }

        private async Task ShowSignInPage()
        {
            await this.PushPageAsync<WelcomePageModel, SignInPageModel>(_signInPage);
        }

        private async Task ShowCreateAccountPage()
        {
            await this.PushPageAsync<WelcomePageModel, CreateAccountPageModel>(_createPage);
        }

        public ICommand SignInCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand CreateAccountCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public bool IsV1UpgradeFlow
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Unsubscribes after the base disposal, so a disposed page no longer handles email
            // verified messages.
            _messenger?.Unsubscribe<EmailVerifiedMessage>(this);
        }
    }
}
