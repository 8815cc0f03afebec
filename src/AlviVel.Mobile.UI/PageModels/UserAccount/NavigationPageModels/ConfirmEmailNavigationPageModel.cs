/*
 * An empty page model; ConfirmEmailPageModel tests MainPage against this type.
 */
using AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding;

namespace AlviVel.Mobile.UI.PageModels.UserAccount.NavigationPageModels
{
    public class ConfirmEmailNavigationPageModel : AlviVelPageModel
    {
    }
}
