/*
 * Code-behind for a compiled XAML onboarding page, typed to its page model through the generic
 * base page.
 */
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.UserAccount.Onboarding
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MarketingConsentPage : AlviVelBasePage<MarketingConsentPageModel>
    {
        public MarketingConsentPage() : base()
        {
            // Builds the controls declared in the page's XAML markup.
            this.InitializeComponent();
        }
    }
}
