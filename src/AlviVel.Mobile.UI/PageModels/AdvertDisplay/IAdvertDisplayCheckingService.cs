/*
 * Declares one async check, AdvertShouldBeShown, that yields a Task<bool>.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.PageModels.AdvertDisplay
{
    public interface IAdvertDisplayCheckingService
    {
        Task<bool> AdvertShouldBeShown();
    }
}
