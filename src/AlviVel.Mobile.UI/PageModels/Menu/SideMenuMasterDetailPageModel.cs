/*
 * A BasePageModel subclass that adds no members of its own.
 */
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Menu
{
    public class SideMenuMasterDetailPageModel : BasePageModel
    {
    }
}
