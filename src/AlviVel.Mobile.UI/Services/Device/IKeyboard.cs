/*
 * Declares a single HideKeyboard call with no parameters and no result.
 */
namespace AlviVel.Mobile.UI.Services.Device
{
    public interface IKeyboard
    {
        void HideKeyboard();
    }
}
