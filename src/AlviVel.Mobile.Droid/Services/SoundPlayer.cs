/*
 * Looks up the device's default notification sound and plays it once; if GetRingtone returns no
 * ringtone, nothing plays.
 */
using Android.App;
using Android.Media;
using AlviVel.Mobile.UI.Services.Sound;

namespace AlviVel.Mobile.Droid.Services
{
    /// <summary>
    /// Plays the device's default notification sound.
    /// </summary>
    public class SoundPlayer : INativeSoundPlayer
    {
        public void Notify()
        {
            var uri = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
            RingtoneManager.GetRingtone(Application.Context, uri)?.Play();
        }
    }
}
