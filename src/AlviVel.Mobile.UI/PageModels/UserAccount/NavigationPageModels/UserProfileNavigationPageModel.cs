/*
 * Declares an empty page model that adds no members to NavigationPageModel.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Insurance;
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.PageModels.UserAccount.NavigationPageModels
{
    public class UserProfileNavigationPageModel : NavigationPageModel
    {
    }
}
