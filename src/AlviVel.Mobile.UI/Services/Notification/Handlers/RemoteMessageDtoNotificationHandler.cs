/*
 * Forwards a RemoteMessageDto notification to the remote-message startup handler once the base
 * class has confirmed an authenticated user. The startup handler is then asked to show outstanding
 * messages after that message.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Common.RemoteMessaging;
using AlviVel.Common.State;
using AlviVel.Mobile.UI.Services.RemoteMessage.StartUp;

namespace AlviVel.Mobile.UI.Services.Notification.Handlers
{
    public abstract class RemoteMessageDtoNotificationHandler : BasePushNotificationHandler<RemoteMessageDto>
    {
        private readonly IRemoteMessageStartupHandler _remoteMessageStartupHandler;

        public RemoteMessageDtoNotificationHandler(
            ILogger logger,
            IApplicationUserContext applicationUserContext,
            IRemoteMessageStartupHandler remoteMessageStartupHandler)
            : base(logger, applicationUserContext)
        {
            _remoteMessageStartupHandler = remoteMessageStartupHandler;
        }

        /// <summary>
        /// Reached only through the base Handle, so a signed-out user never gets to the startup
        /// handler.
        /// </summary>
        protected override async Task PerformAuthorisedHandleAction(RemoteMessageDto remoteMessage)
        {
            await _remoteMessageStartupHandler.ShowOutstandingMessagesAfterRemoteMessage(remoteMessage);
        }
    }
}
