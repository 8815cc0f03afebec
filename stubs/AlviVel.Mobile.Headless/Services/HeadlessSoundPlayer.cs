// Stands in for the Android head's SoundPlayer (AlviVel.Mobile.Droid): no notification sound is played.
using AlviVel.Mobile.UI.Services.Sound;

namespace AlviVel.Mobile.Headless.Services
{
    public class HeadlessSoundPlayer : INativeSoundPlayer
    {
        public void Notify()
        {
        }
    }
}
