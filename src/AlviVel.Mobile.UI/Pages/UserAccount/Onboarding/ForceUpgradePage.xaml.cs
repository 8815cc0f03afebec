/*
 * Code-behind for a XAML page whose base type takes ForceUpgradePageModel as its page model, with
 * its XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding;

namespace AlviVel.Mobile.UI.Pages.UserAccount.Onboarding
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForceUpgradePage : AlviVelBasePage<ForceUpgradePageModel>
    {
        public ForceUpgradePage ()
		{
			// Builds the controls declared in the page's XAML.
			InitializeComponent ();
        }
    }
}
