/*
 * A side-menu flyout page model that adds no members to its base class.
 */
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;


namespace AlviVel.Mobile.UI.PageModels.Menu
{
    public class SideMenuDogLoadingFlyoutPageModel : SideMenuFlyoutPageModel
    {
        public SideMenuDogLoadingFlyoutPageModel()
        {
        }
    }
}
