/*
 * Opens a page model's page modally, taken from the page cache, and can optionally return a task
 * that carries a result back from the dialog. Both public methods go through ShowModalInternal. It
 * queues the push on the main thread through the side menu flyout page model, so the caller
 * returns before the page appears.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Mobile.UI.PageModels.Menu;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.Services.UI
{
    public class NotificationDialogService : AlviVelPageModel
    {
        public void ShowModal<TPageModel>()
            where TPageModel : class, IBasePageModel

        {
            ShowModalInternal<TPageModel>();
        }

        public Task<TResult> ShowModalForResult<TPageModel, TResult>()
            where TPageModel : class, IBasePageModel, INotificationDialogPageModel
        {
            // SetModalCompletionSource passes tcs to the dialog page model, and the returned task
            // stays pending until tcs is completed.
            var tcs = new TaskCompletionSource<TResult>();

            ShowModalInternal<TPageModel>(pm => pm.SetModalCompletionSource(tcs));

            return tcs.Task;
        }

        private void ShowModalInternal<TPageModel>(Action<TPageModel> executeOnPageModel = null)
            where TPageModel : class, IBasePageModel
        {
            // BeginInvokeOnMainThread returns at once. Push errors are only logged inside the
            // callback and never reach the caller.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    var pagemodel = this.GetPageFromCache<SideMenuFlyoutPageModel>().GetPageModel<SideMenuFlyoutPageModel>();

                    await pagemodel.PushModalPageFromCacheAsync(executeOnPageModel);
                }
                catch (Exception e)
                {
                    L.Log(LogEntry.Error(this, LogData.Create(e)));
                }
            });
        }
    }
}
