// Stands in for the Android head's SoundPlayer (021): no notification sound is played.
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
