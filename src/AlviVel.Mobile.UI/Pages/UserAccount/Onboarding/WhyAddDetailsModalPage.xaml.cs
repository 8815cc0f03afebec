/*
 * Code-behind for a page whose page model type is given to its generic base class; it only loads
 * its XAML.
 */
using AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding;

namespace AlviVel.Mobile.UI.Pages.UserAccount.Onboarding
{
    public partial class WhyAddDetailsModalPage : AlviVelBasePage<WhyAddDetailsModalPageModel>
    {
        public WhyAddDetailsModalPage()
        {
            // Builds the controls declared in the page's XAML markup, so it must run in the
            // constructor.
            InitializeComponent();
        }
    }
}
