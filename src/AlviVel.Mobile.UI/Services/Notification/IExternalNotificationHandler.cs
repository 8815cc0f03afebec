/*
 * Generic contract for an async handler of one notification payload type T.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.Notification
{
    public interface IExternalNotificationHandler<T>
    {
        Task Handle(T data);
    }
}
