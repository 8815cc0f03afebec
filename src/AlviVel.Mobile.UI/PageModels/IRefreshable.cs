/*
 * Declares a single parameterless async Refresh that returns a Task.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.PageModels
{
    public interface IRefreshable
    {
        Task Refresh();
    }
}
