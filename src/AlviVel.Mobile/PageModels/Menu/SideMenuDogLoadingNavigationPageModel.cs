/*
 * Derives from the side-menu navigation page model and adds no members of its own.
 */
namespace AlviVel.Mobile.PageModels.Menu
{
    public class SideMenuDogLoadingNavigationPageModel : SideMenuNavigationPageModel
    {
        public SideMenuDogLoadingNavigationPageModel() : base()
        {
        }
    }
}
