/*
 * Derives from SideMenuMasterDetailPageModel and adds no members of its own.
 */
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Menu
{
    public class SideMenuDogLoadingMasterDetailPageModel : SideMenuMasterDetailPageModel
    {
    }
}
