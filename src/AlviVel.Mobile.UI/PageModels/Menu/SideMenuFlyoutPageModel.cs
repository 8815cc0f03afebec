/*
 * A flyout page model that adds no members to BasePageModel.
 */
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;


namespace AlviVel.Mobile.UI.PageModels.Menu
{
    public class SideMenuFlyoutPageModel : BasePageModel
    {
        public SideMenuFlyoutPageModel()
        {
        }
    }
}
