/*
 * Reads the platform display scale on the Xamarin.Forms main thread and hands it back as an
 * awaitable value. A TaskCompletionSource links the posted callback to the caller.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.Images.ScaleAccessor
{
    public class MainTreadScaleAccessor : IScreenScaleAccessor
    {
        private readonly IPlatformSpecificAccessor _accessor;

        public MainTreadScaleAccessor(IPlatformSpecificAccessor accessor)
        {
            _accessor = accessor;
        }

        public async Task<double> GetScreenScale()
        {
            var tcs = new TaskCompletionSource<double>();
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    tcs.SetResult(_accessor.DisplayScale);
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            });
            var task = tcs.Task;

            return await task;
        }
    }
}
