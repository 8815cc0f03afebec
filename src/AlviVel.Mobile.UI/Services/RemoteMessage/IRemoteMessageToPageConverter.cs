/*
 * Turns a remote message DTO into a page, or into an empty Maybe when no page results.
 */
using System.Threading.Tasks;
using AlviVel.Common.RemoteMessaging;
using AlviVel.Maybe;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.RemoteMessage
{
    public interface IRemoteMessageToPageConverter
    {
        Task<Maybe<Page>> Convert(RemoteMessageDto remoteMessage);
    }
}
