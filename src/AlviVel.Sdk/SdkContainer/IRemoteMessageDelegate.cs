/*
 * Contract for handling a batch of remote message DTOs passed as one list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.RemoteMessaging;

namespace AlviVel.Sdk.SdkContainer
{
    public interface IRemoteMessageDelegate
    {
        Task HandleRemoteMessages(List<RemoteMessageDto> remoteMessage);
    }
}
