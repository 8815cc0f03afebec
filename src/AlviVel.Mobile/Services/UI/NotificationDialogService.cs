using AlviVel.Common.Error;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.PageModels;
using AlviVel.Mobile.PageModels.Menu;
using System.Threading.Tasks;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.Services.UI
{
    using Device = Xamarin.Forms.Device;
    /// <summary>
    /// Used to invoke modal notification pages that return a <see cref="Result"/>.
    /// </summary>
    public class NotificationDialogService : AlviVelPageModel
    {
        /// <summary>
        /// Shows a modal which doesn't return a result.
        /// </summary>
        /// <typeparam name="TPageModel">The pagemodel to show.</typeparam>
        public void ShowModal<TPageModel>() where TPageModel : class, IBasePageModel
        {
            // Fire and forget: the modal is queued on the main thread, and this returns before it
            // is shown.
            ShowModalInternal<TPageModel>();
        }

        /// <summary>
        /// Shows a modal which returns a <typeparamref name="TResult"/>.
        /// </summary>
        /// <typeparam name="TPageModel">The pagemodel to show.</typeparam>
        /// <typeparam name="TResult">The type of value to be returned.</typeparam>
        public Task<TResult> ShowModalForResult<TPageModel, TResult>() where TPageModel : class, IBasePageModel, INotificationDialogPageModel
        {
            // The task completes only when the page model sets a result on this source. If the
            // push fails, the error is logged and the task never completes.
            var tcs = new TaskCompletionSource<TResult>();

            ShowModalInternal<TPageModel>(pm => pm.SetModalCompletionSource(tcs));

            return tcs.Task;
        }

        private void ShowModalInternal<TPageModel>(System.Action<TPageModel> executeOnPageModel = null) where TPageModel : class, IBasePageModel
        {
            // Navigation must run on the UI thread. Exceptions are caught inside the lambda
            // because an async void delegate would otherwise crash the app.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // Modals are pushed through the cached side menu navigation page model, which
                    // therefore has to exist before any modal is shown.
                    await this.GetPageFromCache<SideMenuNavigationPageModel>().GetPageModel().PushModalPageFromCacheAsync<TPageModel>(executeOnPageModel);
                }
                catch (System.Exception ex)
                {
                    L.Log(LogEntry.Error(this, LogData.Create(ex)));
                }
            });
        }
    }
}
