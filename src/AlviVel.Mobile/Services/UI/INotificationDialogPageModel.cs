/*
 * Hands a dialog page model the TaskCompletionSource that carries its result.
 */
using System.Threading.Tasks;


namespace AlviVel.Mobile.Services.UI
{
  public interface INotificationDialogPageModel
  {
    void SetModalCompletionSource<TResult> (TaskCompletionSource<TResult> taskCompletion);
  }
}
