/*
 * Declares an empty page model that adds no members to AlviVelPageModel.
 */
using AlviVel.Mobile.UI.Resources;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.UserAccount.NavigationPageModels
{
    public class ForceUpgradeNavigationPageModel : AlviVelPageModel
    {
    }
}
