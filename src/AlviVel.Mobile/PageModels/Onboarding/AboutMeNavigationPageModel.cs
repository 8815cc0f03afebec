/*
 * Empty page model for the about-me navigation container, using the shared base.
 */
namespace AlviVel.Mobile.PageModels.Onboarding
{
    public class AboutMeNavigationPageModel : AlviVelPageModel
    {
    }
}
