/*
 * Extends the generic handler for RemoteMessageDto with a conversion from
 * LowBatteryPushNotification into that DTO, whose result Handle can take.
 */
using AlviVel.Common.PushNotifications;
using AlviVel.Common.RemoteMessaging;

namespace AlviVel.Mobile.UI.Services.Notification.Handlers.LowBattery
{
    public interface ILowBatteryNotificationHandler : IExternalNotificationHandler<RemoteMessageDto>
    {
        RemoteMessageDto ConvertFromPushNotification(LowBatteryPushNotification lowBatteryNotification);
    }
}
