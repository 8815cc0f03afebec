/*
 * Declares two parameterless haptic notifications that return nothing, one for success and one for
 * warning.
 */
namespace AlviVel.Mobile.UI.Services.Haptic
{
    public interface IHapticFeedback
    {
        void NotifySuccess();
        void NotifyWarning();
    }
}
