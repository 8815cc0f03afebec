/*
 * Code-behind for the sign-in page, set up like the modal variant: compiled XAML layout first,
 * then the full-screen overlay flag.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.PageModels.Auth;
using AlviVel.Mobile.PageModels;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.Pages.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignInPage : OrangeNavWhiteContentBasePage<SignInPageModel>
    {
        public SignInPage()
        {
            InitializeComponent();

            HasFullScreenOverlay = true;
        }
    }
}
