/*
 * Builds a RemoteMessageViewModel from a remote message DTO, wrapped in Maybe so that it may yield
 * none.
 */
using System.Threading.Tasks;
using AlviVel.Common.RemoteMessaging;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.Services.RemoteMessage
{
    public interface IRemoteMessageViewModelProvider
    {
        Task<Maybe<RemoteMessageViewModel>> Provide(RemoteMessageDto dto);
    }
}
