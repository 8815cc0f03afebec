/*
 * A page model with no dependencies or behavior beyond its base.
 */
namespace AlviVel.Mobile.UI.PageModels
{
    public class HomeNavigationPageModel : AlviVelPageModel
    {
        public HomeNavigationPageModel(

            )
        {
        }
    }
}
