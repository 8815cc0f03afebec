/*
 * Code-behind for a XAML page that is compiled at build time and typed to NewAccountPageModel
 * through its generic base page.
 */
using AlviVel.Mobile.UI.Controls.SegmentedLabel;
using AlviVel.Mobile.UI.Views.Library;
using AlviVel.Mobile.UI.Views.Library.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.Pages.UserAccount.Onboarding
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewAccountPage : AlviVelBasePage<PageModels.UserAccount.Onboarding.NewAccountPageModel>
    {
        public NewAccountPage()
        {
            // Builds the controls declared in the page's XAML; leaving this out would leave the
            // page empty.
            InitializeComponent();
        }
    }
}
