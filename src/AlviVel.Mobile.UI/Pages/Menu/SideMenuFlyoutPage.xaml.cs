/*
 * Flyout page usable by either menu page model; it shows its menu as a popover and hides the
 * navigation bar.
 */
using AlviVel.Mobile.UI.PageModels.Menu;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Menu
{
    public class SideMenuFlyoutPage : FlyoutPage, IBasePage<SideMenuDogLoadingFlyoutPageModel>, IBasePage<SideMenuFlyoutPageModel>
    {
        public SideMenuFlyoutPage()
        {
            // Popover keeps the flyout hidden over the detail until opened, on any screen size.
            FlyoutLayoutBehavior = FlyoutLayoutBehavior.Popover;
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
