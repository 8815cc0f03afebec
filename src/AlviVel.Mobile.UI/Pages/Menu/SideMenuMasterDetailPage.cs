/*
 * Side-menu master-detail page built in code, declared as IBasePage for two menu page model types.
 */
using AlviVel.Mobile.UI.PageModels.Menu;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.Pages.Menu
{
    public class SideMenuMasterDetailPage : MasterDetailPage, IBasePage<SideMenuDogLoadingMasterDetailPageModel>, IBasePage<SideMenuMasterDetailPageModel>
    {
        public SideMenuMasterDetailPage()
        {
            // In landscape the master pane sits beside the detail; in portrait it becomes a
            // popover.
            MasterBehavior = MasterBehavior.SplitOnLandscape;
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
