/*
 * An empty page model; MarketingConsentPageModel tests MainPage against this type.
 */
using AlviVel.Mobile.UI.Resources;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.UserAccount.NavigationPageModels
{
    public class MarketingConsentNavigationPageModel : AlviVelPageModel
    {
    }
}
