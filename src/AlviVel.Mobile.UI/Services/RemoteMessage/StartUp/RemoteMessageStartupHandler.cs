/*
 * Fetches remote messages the user has not handled yet and passes them to the processor. When the
 * app was opened from a notification message, that message is processed first and then filtered
 * out of the fetched list by type name and value, so it is not shown twice. If
 * LastHandledRemoteMessageId is still default, the handler only fetches the latest message id and
 * stores it, showing no fetched messages. Both API calls send a client secret token created for
 * the service audience. Reset forgets the notification message.
 */
using AlviVel.Common.Authentication;
using AlviVel.Common.Client.RemoteMessaging;
using AlviVel.Common.ClientSecretTokenAuth.Client;
using AlviVel.Common.RemoteMessaging;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Support.Naming;
using AlviVel.Maybe;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Services.RemoteMessage.Modal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using IClientSecretToken = AlviVel.Common.ClientSecretTokenAuth.Client.IClientSecretToken;

namespace AlviVel.Mobile.UI.Services.RemoteMessage.StartUp
{
    public class RemoteMessageStartupHandler : IRemoteMessageStartupHandler
    {
        private readonly IRemoteMessageApi _remoteMessageApi;
        private readonly IClientSecretToken _clientSecretToken;
        private readonly IRemoteMessageProcessor _remoteMessageProcessor;
        private readonly IApplicationState _applicationState;
        /// <summary>
        /// While this holds a message, ShowOutstandingMessages does nothing until Reset clears it.
        /// </summary>
        private Maybe<RemoteMessageDto?> _remoteMessageThatOpenedApp;

        public RemoteMessageStartupHandler(
            IApplicationState applicationState,
            IRemoteMessageApi remoteMessageApi,
            IClientSecretToken clientSecretToken,
            IRemoteMessageProcessor remoteMessageProcessor)
        {
            _applicationState = applicationState;
            _remoteMessageApi = remoteMessageApi;
            _clientSecretToken = clientSecretToken;
            _remoteMessageProcessor = remoteMessageProcessor;

            _remoteMessageThatOpenedApp = Maybe<RemoteMessageDto?>.Nothing;
        }

        public async Task ShowOutstandingMessages()
        {
            // Skipped after a launch from a notification, because that path already fetched the
            // outstanding messages.
            if (_remoteMessageThatOpenedApp.IsNothing())
            {
                await ShowOutstandingMessagesInner(Maybe<RemoteMessageDto?>.Nothing);
            }
        }

        public async Task ShowOutstandingMessagesAfterRemoteMessage(RemoteMessageDto startingRemoteMessage)
        {
            // On Android the call returns at once; the message is neither remembered nor processed
            // here.
            if(Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android) return;
            
            _remoteMessageThatOpenedApp = startingRemoteMessage.ToMaybe();
            await ShowOutstandingMessagesInner(startingRemoteMessage.ToMaybe());
        }

        public void Reset()
        {
            _remoteMessageThatOpenedApp = Maybe<RemoteMessageDto?>.Nothing;
        }

        private async Task ShowOutstandingMessagesInner(Maybe<RemoteMessageDto?> remoteMessageFromNotification)
        {
            // Processed before the fetch, so the notification message enters the processor's queue
            // ahead of any fetched ones.
            await remoteMessageFromNotification.Do(
                async notificationRemoteMessage =>
                    await _remoteMessageProcessor.Process(notificationRemoteMessage.ToSingleItemEnumerable()));

            // A default id means nothing has been recorded yet. Initialise then stores the
            // server's latest id, so older messages count as handled and are never shown.
            await (_applicationState.LastHandledRemoteMessageId == default
                ? Initialise()
                : GetOutstandingMessages(remoteMessageFromNotification));
        }

        private async Task GetOutstandingMessages(Maybe<RemoteMessageDto?> remoteMessageFromNotification)
        {
            // The stored id moves forward as the processor shows messages, so each fetch starts
            // after the last one handled.
            var outstandingRemoteMessages = await GetOutstandingMessagesSince(_applicationState.LastHandledRemoteMessageId);

            // Drops fetched messages that match the notification message, so it is not shown
            // twice; a message is kept when either its type name or its value differs.
            var remoteMessages = remoteMessageFromNotification
                .SelectOrElse(
                    notificationMessage => outstandingRemoteMessages.Where(
                        outstandingRemoteMessage =>
                            outstandingRemoteMessage.Data.TypeName != notificationMessage.Data.TypeName ||
                            outstandingRemoteMessage.Data.Value != notificationMessage.Data.Value),
                    () => outstandingRemoteMessages)
                .ToList();

            // Called even with an empty list; the processor starts showing only when its queue has
            // something.
            await _remoteMessageProcessor.Process(remoteMessages);
        }

        private async Task<IEnumerable<RemoteMessageDto>> GetOutstandingMessagesSince(Guid lastRemoteMessageId)
        {
            var clientSecret = _clientSecretToken.Create(IdentitySettings.ValvoLioerviceAudience);
            // Uses the user id from application state and the given id as the point to fetch
            // changes after.
            var remoteMessagesSinceResult = await _remoteMessageApi.GetChangesSince(_applicationState.UserId, lastRemoteMessageId, new NonEmptyString(clientSecret));

            // A failed call yields an empty sequence, so nothing is shown and the failure is not
            // reported.
            return remoteMessagesSinceResult.Succeeded ? remoteMessagesSinceResult.Data.Value : Enumerable.Empty<RemoteMessageDto>();
        }

        private async Task Initialise()
        {
            var clientSecretToken = _clientSecretToken.Create(IdentitySettings.ValvoLioerviceAudience);
            var resultOfLastRemoteMessageId = await _remoteMessageApi.GetLast(_applicationState.UserId, new NonEmptyString(clientSecretToken));
            // On failure or when no last message exists, the id stays default, so the next call
            // runs Initialise again.
            if(resultOfLastRemoteMessageId.Succeeded && resultOfLastRemoteMessageId.Data.Value.IsSomething())
            {
                _applicationState.LastHandledRemoteMessageId = resultOfLastRemoteMessageId.Data.Value.Value;
            }
        }
    }
}
