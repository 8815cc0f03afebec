/*
 * Async refresh call in which occurrence syncing is opt-in and defaults to false.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.Refresh
{
    public interface IRefreshDogService
    {
        Task Refresh(bool syncOccurrences = false);
    }
}
