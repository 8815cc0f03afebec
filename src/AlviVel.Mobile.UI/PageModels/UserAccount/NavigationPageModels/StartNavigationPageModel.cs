/*
 * An empty page model; onboarding cancel paths fetch its cached page.
 */
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.UserAccount.NavigationPageModels
{
    public class StartNavigationPageModel : BasePageModel
    {
    }
}
