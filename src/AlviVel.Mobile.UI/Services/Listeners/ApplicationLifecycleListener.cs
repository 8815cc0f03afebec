/*
 * Reacts to app lifecycle messages from the messenger, but only after listening has been started
 * and only while a user id is known. On start or resume it first clears the app icon badge. Then,
 * in one background task, it checks for a service message, shows outstanding remote messages and
 * fetches dog memberships, in that order. On sleep it calls Reset on the same remote message
 * handler whose outstanding messages the start and resume path shows.
 */
using AlviVel.Common.Async;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Services.Notification.AppIconBadge;
using AlviVel.Mobile.UI.Services.RemoteMessage.StartUp;
using AlviVel.Mobile.UI.Services.ServiceStatus;
using AlviVel.Sdk.Parts;
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.Listeners
{
    public class ApplicationLifecycleListener : Listener, IApplicationLifecyleListener
    {
        private readonly IApplicationState _applicationState;
        private readonly IMembershipSdkPart _membershipSdkPart;
        private readonly IRemoteMessageStartupHandler _remoteMessageStartupHandler;
        private readonly IServiceMessageChecker _serviceMessageChecker;
        private readonly IAppIconBadgeManager _appIconBadgeManager;
        private readonly ILogger _logger;

        public ApplicationLifecycleListener(IApplicationState applicationState, IMessenger messenger, IMembershipSdkPart membershipSdkPart, IRemoteMessageStartupHandler remoteMessageStartupHandler, IAppIconBadgeManager appIconBadgeManager, ILogger logger, IServiceMessageChecker serviceMessageChecker)
        {
            _applicationState = applicationState;
            _membershipSdkPart = membershipSdkPart;
            _remoteMessageStartupHandler = remoteMessageStartupHandler;
            _appIconBadgeManager = appIconBadgeManager;
            _logger = logger;
            _serviceMessageChecker = serviceMessageChecker;
            // The subscription is made once in the constructor. Messages that arrive before
            // StartListening or after StopListening are still delivered, but the guard in the
            // handler drops them.
            messenger.Subscribe<AppLifecycleMessage>(this, (sender, message) => HandleApplicationLifecycleMessage(message));
        }

        private async Task HandleApplicationLifecycleMessage(AppLifecycleMessage message)
        {
            // Without a user id none of the user-specific work runs, whatever the status.
            if (!_isListening || !_applicationState.HasUserId)
            {
                return;
            }

            // Statuses other than start, resume and sleep fall through the switch with no action.
            switch (message.Result)
            {
                case AppLifecycleMessage.Status.ApplicationStart:
                case AppLifecycleMessage.Status.ApplicationResume:
                    // The badge reset runs synchronously, before the background work is started.
                    _appIconBadgeManager.ResetToZero();
                    // The three steps share one delegate and each is awaited before the next, so a
                    // later step never starts before the earlier one finishes.
                    await new BackgroundTasks(_logger).StartInBackground(async () =>
                    {
                        await _serviceMessageChecker.HandleServiceMessageIfPresent();
                        await _remoteMessageStartupHandler.ShowOutstandingMessages();
                        await _membershipSdkPart.GetDogMemberships();
                    });
                    break;

                case AppLifecycleMessage.Status.ApplicationSleep:
                    _remoteMessageStartupHandler.Reset();
                    break;
            }
        }
    }
}
