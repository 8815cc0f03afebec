/*
 * Async call that handles a service message if one is present.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.ServiceStatus
{
    public interface IServiceMessageChecker
    {
        Task HandleServiceMessageIfPresent();
    }
}
