/*
 * A home page model with two jobs. On appearing, it pushes a tour modal once per instance when the
 * app runs for the first time at its current version. When it receives an invalid-credentials
 * message, it pushes a password check flow on the main thread. It subscribes in the constructor
 * and unsubscribes on dispose. Both paths run from async void methods, so failures are logged
 * rather than thrown.
 */
using AlviVel.Common.Logging;
using AlviVel.Mobile.UI.Services.Pages;
using System.Threading.Tasks;
using AlviVel.Mobile.Connections.Version;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.PageModels.UserAccount.NavigationPageModels;
using AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding;
using System;

namespace AlviVel.Mobile.UI.PageModels
{
    public class HomePageModel : AlviVelPageModel
    {
        private readonly IMessenger _messenger;
        private readonly IModalService _modalService;
        private readonly IVersionTracking _versionTracking;
        private readonly IMainThreadInvoker _mainThreadInvoker;
        /// <summary>
        /// This flag is per instance, so a new model instance checks version tracking again.
        /// </summary>
        private bool _hasWhatsNewModalShown;

        public HomePageModel(
            IMessenger messenger,
            IModalService modalService,
            IVersionTracking versionTracking,
            IMainThreadInvoker mainThreadInvoker
            )
        {
            _messenger = messenger;
            _modalService = modalService;
            _versionTracking = versionTracking;
            _mainThreadInvoker = mainThreadInvoker;
            _messenger.Subscribe<InvalidCredentialsMessage>(this, HandleInvalidCredentialsMessage);
        }

        public override async void OnAppearing()
        {
            base.OnAppearing();
            await ShowWhatsNewModalIfRequired();
        }

        private async Task ShowWhatsNewModalIfRequired()
        {
            try
            {
                if (_hasWhatsNewModalShown)
                {
                    return;
                }

                if (_versionTracking.IsFirstLaunchForCurrentVersion())
                {
                    // The flag is set before the push is awaited, so an OnAppearing that runs
                    // again during or after the tour won't push it a second time.
                    _hasWhatsNewModalShown = true;
                   await _modalService.Push<TourPageModel>();
                }
            }
            catch (Exception e)
            {
                L.Log(LogLevel.Error, this,
                    LogData.Create(e, "Failed to show whats new for new version of app"));
            }
        }

        private async void HandleInvalidCredentialsMessage(object sender, InvalidCredentialsMessage message)
        {
            // The push is skipped when a password check is already shown, so repeated messages
            // don't stack modals.
            if (!HasPasswordCheckPageBeenPushed())
            {
                try
                {
                    // The message can be handled off the UI thread, so the modal push is
                    // marshalled to the main thread.
                    await _mainThreadInvoker
                        .InvokeOnMainThreadAsync(async () =>
                        await _modalService.Push<PasswordCheckNavigationPageModel>());
                }
                catch (Exception e)
                {
                    L.Log(LogLevel.Error, this,
                        LogData.Create(e, "Failed to show password check"));
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // This removes the constructor's subscription, so a disposed model stops handling
            // invalid-credential messages.
            _messenger?.Unsubscribe<InvalidCredentialsMessage>(this);
        }
    }
}
