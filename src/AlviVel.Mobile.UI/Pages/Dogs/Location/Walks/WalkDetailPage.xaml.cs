/*
 * Shows a walk's details through its base page and page model and, on iOS, pads only the page's
 * bottom edge when a bottom safe-area inset exists.
 */
using AlviVel.Mobile.UI.Pages;
using AlviVel.Mobile.UI.PageModels.Dogs.Location.Walks;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Location.Walks
{
    /// <summary>
    /// Walk detail page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WalkDetailPage : AlviVelBasePage<WalkDetailPageModel>
    {
        public WalkDetailPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Device.RuntimePlatform == Device.iOS)
            {
                var padding = On<iOS>().SafeAreaInsets();
                padding.Left = 0;
                padding.Top = 0;
                padding.Right = 0;
                // A nonzero bottom inset becomes a fixed 10 (an inset of 34 gives 10), while a
                // zero inset leaves the bottom padding at 0.
                if (padding.Bottom > 0)
                    padding.Bottom = 10;

                Padding = padding;
            }
        }
    }
}
