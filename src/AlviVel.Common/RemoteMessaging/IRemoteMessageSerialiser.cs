/*
 * Turns a RemoteMessage into its RemoteMessageDto form.
 */
namespace AlviVel.Common.RemoteMessaging
{
    public interface IRemoteMessageSerialiser
    {
        RemoteMessageDto ToDto(RemoteMessage remoteMessage);
    }
}
