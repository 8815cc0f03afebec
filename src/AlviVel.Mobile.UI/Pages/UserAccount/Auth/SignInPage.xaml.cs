/*
 * Sign-in page code-behind, typed to SignInPageModel through its generic base class.
 */
using AlviVel.Mobile.UI.PageModels.UserAccount.Auth;

namespace AlviVel.Mobile.UI.Pages.UserAccount.Auth
{
    public partial class SignInPage : AlviVelBasePage<SignInPageModel>
    {
        public SignInPage()
        {
            // Creates the XAML-declared controls.
            this.InitializeComponent();
        }
    }
}
