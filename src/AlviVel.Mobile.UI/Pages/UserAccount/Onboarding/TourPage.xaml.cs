/*
 * Code-behind for a Xamarin.Forms page tied to TourPageModel that sets a dark iOS status bar and a
 * very light grey background.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Pages.UserAccount.Onboarding
{
    public partial class TourPage : AlviVelBasePage<PageModels.UserAccount.Onboarding.TourPageModel>
    {
        public TourPage()
        {
            IOSStatusBarStyleMode = Services.UI.Statusbar.StyleMode.Dark;
            UseVeryLightGreyBackground = true;

            // Builds the XAML-declared layout after the appearance settings above.
            InitializeComponent();
        }
    }
}
