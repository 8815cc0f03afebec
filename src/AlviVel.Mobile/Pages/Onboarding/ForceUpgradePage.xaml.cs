/*
 * Code-behind for a Xamarin.Forms page built from compiled XAML, tied to ForceUpgradePageModel
 * through its generic base class.
 */
using AlviVel.Mobile.PageModels.Onboarding;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Pages.Onboarding
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForceUpgradePage : AlviVelBasePage<ForceUpgradePageModel>
    {
        public ForceUpgradePage()
        {
            // Builds the controls declared in the XAML; without this call the page stays empty.
            InitializeComponent();
        }
    }
}
