/*
 * Code-behind for a build-time-compiled XAML page typed to AllDonePageModel through the generic
 * base page.
 */
using AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.UserAccount.Onboarding
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AllDonePage : AlviVelBasePage<AllDonePageModel>
    {
        public AllDonePage()
        {
            // Builds the controls declared in the page's XAML; without this call the page shows
            // nothing.
            this.InitializeComponent();
        }
    }
}
