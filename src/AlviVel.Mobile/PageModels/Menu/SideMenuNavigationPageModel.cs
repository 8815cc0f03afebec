/*
 * Page model with no members; its constructor only calls the Xamvvm BasePageModel constructor.
 */
namespace AlviVel.Mobile.PageModels.Menu
{
    public class SideMenuNavigationPageModel : Xamvvm.Core.BasePageModel
    {
        public SideMenuNavigationPageModel() : base()
        {
        }
    }
}
