/*
 * States that a location activity status can display, from hidden to the last activity time.
 */
namespace AlviVel.Mobile.UI.ViewModels
{
    public enum DisplayMode
    {
        Hidden,
        ExpectedSoon,
        LostContact,
        RecentContact,
        LastActivityTime
    }
}
