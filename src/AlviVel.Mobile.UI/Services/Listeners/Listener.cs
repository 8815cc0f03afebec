/*
 * Base for listeners that stay subscribed but act only between StartListening and StopListening.
 * The flag starts false.
 */
namespace AlviVel.Mobile.UI.Services.Listeners
{
    public abstract class Listener : IListener
    {
        protected bool _isListening = false;

        public void StartListening() => _isListening = true;

        public void StopListening() => _isListening = false;
    }
}
