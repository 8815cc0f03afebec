/*
 * Code-behind for an onboarding page that turns on HasFullScreenOverlay and, on Android only, asks
 * its page model for location permission the first time the page appears.
 */
using AlviVel.Mobile.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Xamvvm.Core;
using AlviVel.Mobile.PageModels.Onboarding;
using AlviVel.Mobile.Resources;

namespace AlviVel.Mobile.Pages.Onboarding
{
    public partial class AboutMePage : OrangeNavWhiteContentBasePage<AboutMePageModel>
    {
        private bool _loaded;

        public AboutMePage()
        {
            InitializeComponent();

            HasFullScreenOverlay = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!_loaded && PlatformHelper.IsAndroid)
            {
                // The flag is set before the request, so later calls to OnAppearing on each return
                // to view skip it.
                _loaded = true;
                this.GetPageModel().RequestPermission(Plugin.Permissions.Abstractions.Permission.Location);
            }
        }
    }
}
