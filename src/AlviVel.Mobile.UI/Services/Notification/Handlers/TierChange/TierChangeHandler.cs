/*
 * Converts a tier-change push notification into a remote message DTO whose data carries the dog
 * and tier ids as a typed JSON payload; the constructor only forwards its dependencies to the base
 * handler.
 */
using Newtonsoft.Json.Linq;
using AlviVel.Common;
using AlviVel.Common.Logging;
using AlviVel.Common.PushNotifications;
using AlviVel.Common.RemoteMessaging;
using AlviVel.Common.RemoteMessaging.Data;
using AlviVel.Common.Serialisation;
using AlviVel.Common.State;
using AlviVel.Mobile.UI.Services.RemoteMessage.StartUp;

namespace AlviVel.Mobile.UI.Services.Notification.Handlers.TierChange
{
    public class TierChangeHandler : RemoteMessageDtoNotificationHandler, ITierChangeHandler
    {
        public TierChangeHandler(ILogger logger, IApplicationUserContext applicationUserContext, IRemoteMessageStartupHandler remoteMessageStartupHandler)
            : base(logger, applicationUserContext, remoteMessageStartupHandler)
        {
        }

        public RemoteMessageDto ConvertFromPushNotification(TierChangePushNotification tierChangePushNotification)
        {
            var remoteMessageDto = new RemoteMessageDto();
            // The DTO reuses the notification's remote message id rather than creating a new one.
            remoteMessageDto.Id = tierChangePushNotification.RemoteMessageId;
            // TypeName pairs the JSON in Value with the alias of TierChangeRemoteMessageData,
            // identifying the payload's type alongside the serialised dog and tier ids.
            remoteMessageDto.Data = new TypedObjectDto
            {
                TypeName = new TypeQualifier(typeof(TierChangeRemoteMessageData)).FullAlias,
                Value = JToken.FromObject(new TierChangeRemoteMessageData(tierChangePushNotification.DogId,
                    tierChangePushNotification.TierId))
            };

            return remoteMessageDto;
        }
    }
}
