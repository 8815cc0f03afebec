/*
 * Loads the page's XAML layout through InitializeComponent, then turns on the full-screen overlay
 * flag inherited from the base page.
 */
using AlviVel.Mobile.PageModels.Onboarding;
using Xamarin.Forms;

namespace AlviVel.Mobile.Pages.Onboarding
{
    public partial class MarketingConsentPage : OrangeNavWhiteContentBasePage<MarketingConsentPageModel>
    {
        public MarketingConsentPage()
        {
            InitializeComponent();

            HasFullScreenOverlay = true;
        }
    }
}
