/*
 * Declares a parameterless async Init that returns a Task.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.PageModels.Subscription
{
    public interface IJoinNowPageModel
    {
        Task Init();
    }
}
