/*
 * Turns a lost-contact push notification into a remote message record. The notification's message
 * id becomes the record id, and its dog id is wrapped in a lost-contact data object. That object
 * is serialised to a JSON token and tagged with its type's full alias, so the payload's type
 * travels with it.
 */
namespace AlviVel.Mobile.UI.Services.Notification.Handlers.LostContact
{
    using Newtonsoft.Json.Linq;
    using AlviVel.Common.Logging;
    using AlviVel.Common.PushNotifications;
    using AlviVel.Common.RemoteMessaging;
    using AlviVel.Common.RemoteMessaging.Data;
    using AlviVel.Common.Serialisation;
    using AlviVel.Common.State;
    using AlviVel.Mobile.UI.Services.RemoteMessage.StartUp;

    public class LostContactNotificationHandler : RemoteMessageDtoNotificationHandler, ILostContactNotificationHandler
    {
        /// <summary>
        /// Adds no state of its own; all three dependencies go straight to the base handler.
        /// </summary>
        public LostContactNotificationHandler(
            ILogger logger,
            IApplicationUserContext applicationUserContext,
            IRemoteMessageStartupHandler remoteMessageStartupHandler)
            : base(logger, applicationUserContext, remoteMessageStartupHandler)
        {
        }

        public RemoteMessageDto ConvertFromPushNotification(LostContactPushNotification lostContactNotification)
        {
            var newMessage = new RemoteMessageDto
            {
                Id = lostContactNotification.RemoteMessageId,
                Data = new TypedObjectDto
                {
                    TypeName = new TypeQualifier(typeof(LostContactRemoteMessageData)).FullAlias,
                    Value = JToken.FromObject(new LostContactRemoteMessageData(lostContactNotification.DogId))
                }
            };

            return newMessage;
        }
    }
}
