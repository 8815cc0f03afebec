/*
 * The two modes a profile component flow runs in: onboarding or editing.
 */
namespace AlviVel.Mobile.UI.Services.Profile
{
    public enum ProfileComponentMode
    {
        Onboarding,
        Edit
    }
}
