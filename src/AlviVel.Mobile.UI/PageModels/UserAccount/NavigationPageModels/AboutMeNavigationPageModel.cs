/*
 * Declares an empty page model that adds no members to AlviVelPageModel.
 */
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.PageModels.UserAccount.NavigationPageModels
{
    public class AboutMeNavigationPageModel : AlviVelPageModel
    {
    }
}
