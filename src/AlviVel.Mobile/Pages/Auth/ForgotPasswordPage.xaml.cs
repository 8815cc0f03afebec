/*
 * Page code-behind that loads its XAML layout and then turns on the full-screen overlay flag
 * inherited from its generic base page.
 */
using MR.Gestures;
using AlviVel.Mobile.PageModels.Auth;
using AlviVel.Mobile.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Pages.Auth
{
    public partial class ForgotPasswordPage : OrangeNavWhiteContentBasePage<ForgotPasswordPageModel>
    {
        public ForgotPasswordPage ()
        {
            InitializeComponent ();
            HasFullScreenOverlay = true;
        }
    }
}
