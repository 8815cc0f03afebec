// Stands in for the Android head's Keyboard (AlviVel.Mobile.Droid): there is no on-screen keyboard to hide.
using AlviVel.Mobile.UI.Services.Device;

namespace AlviVel.Mobile.Headless.Services
{
    public class HeadlessKeyboard : IKeyboard
    {
        public void HideKeyboard()
        {
        }
    }
}
