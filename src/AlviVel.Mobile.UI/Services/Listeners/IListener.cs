/*
 * Declares a parameterless StartListening and StopListening pair.
 */
namespace AlviVel.Mobile.UI.Services.Listeners
{
    public interface IListener
    {
        void StartListening();
        void StopListening();
    }
}
