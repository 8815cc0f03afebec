/*
 * Provides a single action that hides the on-screen keyboard.
 */
namespace AlviVel.Mobile.Services.Device
{
    public interface IKeyboard
    {
        void HideKeyboard();
    }
}
