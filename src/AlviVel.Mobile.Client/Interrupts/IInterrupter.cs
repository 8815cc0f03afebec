/*
 * Exposes a settable in-progress flag and the object currently calling.
 */
namespace AlviVel.Mobile.Client.Interrupts
{
    public interface IInterrupter
    {
        bool IsInProgress { get; set; }
        object CurrentCaller { get; set; }
    }
}
