/*
 * Code-behind for an onboarding page; its generic base page is typed with AboutMePageModel.
 */
using AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding;

namespace AlviVel.Mobile.UI.Pages.UserAccount.Onboarding
{
    public partial class AboutMePage : AlviVelBasePage<AboutMePageModel>
    {
        /// <summary>
        /// Loads the layout declared in the paired XAML file.
        /// </summary>
        public AboutMePage() => InitializeComponent();
    }
}
