/*
 * Extends the generic handler for RemoteMessageDto with a conversion from
 * LostContactPushNotification into that DTO, whose result Handle can take.
 */
using AlviVel.Common.PushNotifications;
using AlviVel.Common.RemoteMessaging;

namespace AlviVel.Mobile.UI.Services.Notification.Handlers.LostContact
{
    public interface ILostContactNotificationHandler : IExternalNotificationHandler<RemoteMessageDto>
    {
        RemoteMessageDto ConvertFromPushNotification(LostContactPushNotification lostContactNotification);
    }
}
