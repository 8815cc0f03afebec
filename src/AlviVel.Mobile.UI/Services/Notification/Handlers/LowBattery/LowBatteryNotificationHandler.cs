/*
 * Turns a low-battery push notification into a remote message record. The notification's message
 * id becomes the record id. Its dog id and battery level go into a low-battery data object, which
 * is serialised to a JSON token and tagged with that type's full alias.
 */
namespace AlviVel.Mobile.UI.Services.Notification.Handlers.LowBattery
{
    using Newtonsoft.Json.Linq;
    using AlviVel.Common.Logging;
    using AlviVel.Common.PushNotifications;
    using AlviVel.Common.RemoteMessaging;
    using AlviVel.Common.RemoteMessaging.Data;
    using AlviVel.Common.Serialisation;
    using AlviVel.Common.State;
    using AlviVel.Mobile.UI.Services.RemoteMessage.StartUp;

    public class LowBatteryNotificationHandler : RemoteMessageDtoNotificationHandler, ILowBatteryNotificationHandler
    {
        /// <summary>
        /// Holds no state of its own; all three dependencies go straight to the base handler.
        /// </summary>
        public LowBatteryNotificationHandler(
            ILogger logger,
            IApplicationUserContext applicationUserContext,
            IRemoteMessageStartupHandler remoteMessageStartupHandler)
            : base(logger, applicationUserContext, remoteMessageStartupHandler)
        {
        }

        public RemoteMessageDto ConvertFromPushNotification(LowBatteryPushNotification lowBatteryNotification)
        {
            var newMessage = new RemoteMessageDto
            {
                Id = lowBatteryNotification.RemoteMessageId,
                Data = new TypedObjectDto
                {
                    TypeName = new TypeQualifier(typeof(LowBatteryRemoteMessageData)).FullAlias,
                    Value = JToken.FromObject(
                        new LowBatteryRemoteMessageData(lowBatteryNotification.DogId, lowBatteryNotification.LowBatteryLevel))
                }
            };

            return newMessage;
        }
    }
}
