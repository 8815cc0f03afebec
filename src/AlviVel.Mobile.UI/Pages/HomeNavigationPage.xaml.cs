/*
 * A navigation page that wraps the given root page and hides its own navigation bar.
 */
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Pages
{
    public class HomeNavigationPage : NavigationPage, IBasePage<HomeNavigationPageModel>
    {
        public HomeNavigationPage(Page p) : base(p)
        {
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
