/*
 * Builds an HTML web view source that shows one image at full width, resolving its relative path
 * against the configured platform asset base URL. On iOS, a resolution suffix is added to the file
 * name based on the display height.
 */
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Services.Device;

namespace AlviVel.Mobile.Utilities
{
    using System;
    using AlviVel.Mobile.Services.Config;
    using Xamarin.Forms;

    public class AnimationWebViewSource : HtmlWebViewSource
    {
        public AnimationWebViewSource(string gifName)
            : base()
        {
            var config = AlviVelIoC.Resolve<IConfig>();
            BaseUrl = config.PlatformAssetBaseUrl;

            var isIOS = PlatformHelper.IsIOS;

            if (isIOS)
            {
                var display = AlviVelIoC.Resolve<IDisplay>();
                var size = display.Height;

                if (size == 667 || size == 736)
                {
                    gifName = gifName.Replace(".gif", "@3x.gif");
                }
                else
                {
                    gifName = gifName.Replace(".gif", "@2x.gif");
                }
            }

            Html = "<html><body><img src='" + gifName + "' width='100%'/></body></html>";
        }
    }
}
