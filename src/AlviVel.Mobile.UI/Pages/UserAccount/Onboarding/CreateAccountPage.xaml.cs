/*
 * Code-behind for the account-creation onboarding page, which loads its XAML and then turns on the
 * base page's HasFullScreenOverlay flag.
 */
using AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.UserAccount.Onboarding
{
    public partial class CreateAccountPage : AlviVelBasePage<CreateAccountPageModel>
    {
        public CreateAccountPage()
        {
            InitializeComponent();
            HasFullScreenOverlay = true;
        }
    }
}
