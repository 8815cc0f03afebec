/*
 * Forwards each batch of remote message DTOs straight to the injected processor. The returned task
 * finishes only when that processing has finished.
 */
using AlviVel.Common.RemoteMessaging;
using AlviVel.Mobile.UI.Services.RemoteMessage.Modal;
using AlviVel.Sdk.SdkContainer;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.RemoteMessage
{
    public class RemoteMessageDelegate : IRemoteMessageDelegate
    {
        private readonly IRemoteMessageProcessor _handler;

        public RemoteMessageDelegate(IRemoteMessageProcessor handler)
        {
            _handler = handler;
        }

        public async Task HandleRemoteMessages(List<RemoteMessageDto> remoteMessages)
        {
            // Awaiting here means any fault from the processor surfaces on this method's task,
            // where the caller sees it.
            await _handler.Process(remoteMessages);
        }
    }
}
