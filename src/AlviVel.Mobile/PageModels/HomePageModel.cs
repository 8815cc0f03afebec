/*
 * Answers invalid-credentials messages by opening the password-check flow as a modal, unless that
 * page has already been pushed. The subscription is made in the constructor and removed in
 * Dispose, so the instance keeps receiving messages until it is disposed. The push is queued on
 * the main thread, and a failure is logged instead of propagated.
 */
using System;
using AlviVel.Common.Logging;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels.Auth;
using AlviVel.Mobile.Services.Messaging;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels
{
    public class HomePageModel : AlviVelPageModel
    {
        private readonly IMessenger _messenger;

        public HomePageModel() : this(AlviVelIoC.Resolve<IMessenger>())
        {
          
        }

        public HomePageModel(IMessenger messenger)
        {
            _messenger = messenger;
            _messenger.Subscribe<InvalidCredentialsMessage>(this, HandleInvalidCredentialsMessage);
        }

        #region Message Handling
        private void HandleInvalidCredentialsMessage(object sender, InvalidCredentialsMessage message)
        {
            // Keeps a repeated message from stacking a second password-check modal.
            var passwordAlreadyPushed = HasPasswordCheckPageBeenPushed();

            if (!passwordAlreadyPushed)
            {
                // BeginInvokeOnMainThread queues the push and returns at once, so the handler does
                // not wait for navigation.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        await this.PushModalPageAsNewInstanceAsync<PasswordCheckNavigationPageModel>();
                    }
                    catch (Exception ex)
                    {
                        L.Log(LogEntry.Error(this, LogData.Create(ex, "Failed to show password check")));
                    }
                });
            }
        }
        #endregion

        #region IDisposable
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Removing the subscription stops a disposed instance from being called for later
            // messages.
            _messenger?.Unsubscribe<InvalidCredentialsMessage>(this);
        }
        #endregion
    }
}
