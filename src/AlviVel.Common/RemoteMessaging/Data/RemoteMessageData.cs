/*
 * Empty abstract base shared by the remote-message payload types; it carries no data.
 */
namespace AlviVel.Common.RemoteMessaging.Data
{
    public abstract class RemoteMessageData
    {
    }
}
