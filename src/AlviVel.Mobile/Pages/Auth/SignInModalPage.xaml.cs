/*
 * Code-behind for the sign-in modal page: it builds the XAML-compiled layout and then turns on the
 * base page's full-screen overlay.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.PageModels.Auth;
using AlviVel.Mobile.PageModels;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.Pages.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignInModalPage : OrangeNavWhiteContentBasePage<SignInModalPageModel>
    {
        public SignInModalPage()
        {
            InitializeComponent();

            HasFullScreenOverlay = true;
        }
    }
}
