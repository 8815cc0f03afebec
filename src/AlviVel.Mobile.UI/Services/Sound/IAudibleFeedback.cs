/*
 * Audible feedback with an enabled flag, a toggle, and a notify call gated by that flag.
 */
namespace AlviVel.Mobile.UI.Services.Sound
{
    public interface IAudibleFeedback
    {
        bool IsEnabled { get; }
        void NotifyIfEnabled();
        void ToggleState();
    }
}
