/*
 * Shows outstanding remote messages at startup, optionally after the message the app started from,
 * and can be reset.
 */
using System.Threading.Tasks;
using AlviVel.Common.RemoteMessaging;

namespace AlviVel.Mobile.UI.Services.RemoteMessage.StartUp
{
    public interface IRemoteMessageStartupHandler
    {
        Task ShowOutstandingMessages();
        Task ShowOutstandingMessagesAfterRemoteMessage(RemoteMessageDto startedFrom);
        void Reset();
    }
}
