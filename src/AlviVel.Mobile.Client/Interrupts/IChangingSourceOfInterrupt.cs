/*
 * Describes a change to an item with id T: its sender, the interrupters involved, and a task to
 * await.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Client.Interrupts
{
    public interface IChangingSourceOfInterrupt<T>
    {
        object Sender { get; }
        IEnumerable<IInterrupter> Interrupters { get; }
        Task Wait();
        T IdOfChangingItem { get; }
    }
}
