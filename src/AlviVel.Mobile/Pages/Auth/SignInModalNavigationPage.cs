/*
 * Navigation container for the sign-in modal flow, typed to its page model, with a white
 * navigation bar over the wrapped page.
 */
using AlviVel.Mobile.Pages;
using AlviVel.Mobile.PageModels.Auth;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.Pages.Auth
{
    public class SignInModalNavigationPage : NavigationPage, IBasePage<SignInModalNavigationPageModel>
    {
        public SignInModalNavigationPage(Page p) : base(p)
        {
            BarBackgroundColor = Color.White;
        }
    }
}
