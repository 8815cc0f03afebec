/*
 * Empty page model for the marketing consent navigation container, using the shared base.
 */
namespace AlviVel.Mobile.PageModels.Onboarding
{
    public class MarketingConsentNavigationPageModel : AlviVelPageModel
    {
    }
}
