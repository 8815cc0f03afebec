/*
 * Empty page model for the force-upgrade navigation container, using the shared base.
 */
namespace AlviVel.Mobile.PageModels.Onboarding
{
    public class ForceUpgradeNavigationPageModel : AlviVelPageModel
    {
    }
}
