/*
 * Extends the generic RemoteMessageDto handler with a conversion from TierChangePushNotification
 * into that DTO, which Handle can then take.
 */
using AlviVel.Common.PushNotifications;
using AlviVel.Common.RemoteMessaging;

namespace AlviVel.Mobile.UI.Services.Notification.Handlers.TierChange
{
    public interface ITierChangeHandler : IExternalNotificationHandler<RemoteMessageDto>
    {
        RemoteMessageDto ConvertFromPushNotification(TierChangePushNotification tierChangePushNotification);
    }
}
