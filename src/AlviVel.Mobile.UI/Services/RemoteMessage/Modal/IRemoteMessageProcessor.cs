/*
 * Processes a batch of remote message DTOs, given as any enumerable, in one awaitable call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.RemoteMessaging;

namespace AlviVel.Mobile.UI.Services.RemoteMessage.Modal
{
    public interface IRemoteMessageProcessor
    {
        Task Process(IEnumerable<RemoteMessageDto> remoteMessages);
    }
}
