/*
 * Lets a dialog page model receive a TaskCompletionSource that it can complete with the result.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.UI
{
    public interface INotificationDialogPageModel
    {
        void SetModalCompletionSource<TResult>(TaskCompletionSource<TResult> taskCompletion);
    }
}
