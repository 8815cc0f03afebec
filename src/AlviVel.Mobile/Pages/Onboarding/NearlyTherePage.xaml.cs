/*
 * Fills the four labels of an onboarding page with text from OnboardingResources once its XAML is
 * loaded, inheriting its other behavior from the generic base page typed to NearlyTherePageModel.
 */
using AlviVel.Mobile.PageModels.Onboarding;
using AlviVel.Mobile.Resources;

namespace AlviVel.Mobile.Pages.Onboarding
{
    public partial class NearlyTherePage : OrangeNavWhiteContentBasePage<NearlyTherePageModel>
    {
        public NearlyTherePage() : base()
        {
            // This must run first because it builds the XAML tree and assigns the named label
            // fields, which are still null until it does.
            InitializeComponent();

            NearlyThereInfoLabel.Text       = OnboardingResources.NearlyTherePageAccountSetUp;
            NearlyThereUpgradeLabel1.Text = OnboardingResources.NearlyTherePageUpgradeSetUp;
            NearlyThereUpgradeLabel2.Text = OnboardingResources.NearlyTherePageUpgradeDogsTransferred;
            NearlyThereUpgradeLabel3.Text = OnboardingResources.NearlyTherePageUpgradeSorryPhotosNotAvailable;
        }
    }
}
