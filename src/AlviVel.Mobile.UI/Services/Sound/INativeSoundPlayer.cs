/*
 * Platform sound player with a single Notify call.
 */
namespace AlviVel.Mobile.UI.Services.Sound
{
    public interface INativeSoundPlayer
    {
        void Notify();
    }
}
