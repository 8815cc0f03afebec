/*
 * Controls the sound played on a new fix. The on/off flag is kept in the shared application state,
 * not in this class. Toggling, reading and notifying therefore all see the same value as any other
 * code using AllowPingOnNewFix.
 */
namespace AlviVel.Mobile.UI.Services.Sound
{
    public class AudibleFeedback : IAudibleFeedback
    {
        private readonly Mobile.State.IApplicationState _applicationState;
        private readonly INativeSoundPlayer _nativeSoundPlayer;

        public AudibleFeedback(Mobile.State.IApplicationState applicationState, INativeSoundPlayer nativeSoundPlayer)
        {
            _applicationState = applicationState;
            _nativeSoundPlayer = nativeSoundPlayer;
        }

        public void NotifyIfEnabled()
        {
            if (_applicationState.AllowPingOnNewFix)
            {
                _nativeSoundPlayer.Notify();
            }
        }

        public void ToggleState()
        {
            // Flips the stored flag, so two calls in a row restore the original setting.
            _applicationState.AllowPingOnNewFix = !_applicationState.AllowPingOnNewFix;
        }

        public bool IsEnabled => _applicationState.AllowPingOnNewFix;
    }
}
