/*
 * Base for a change notification that carries the sender, the id of the item being changed and the
 * interrupters to wait on; subclasses supply Wait.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Mobile.Client.Interrupts;

namespace AlviVel.Mobile.UI.Services.Interrupter
{
    public abstract class ChangingCauseOfInterrupt<T> : IChangingSourceOfInterrupt<T>
    {
        protected ChangingCauseOfInterrupt(object sender, T idOfChangingItem, params IInterrupter[] interrupters)
        {
            Sender = sender;
            // A null interrupter array becomes an empty one, so Interrupters is never null after
            // construction.
            Interrupters = interrupters ?? new IInterrupter[0];
            IdOfChangingItem = idOfChangingItem;
        }

        public virtual object Sender { get; }
        public virtual IEnumerable<IInterrupter> Interrupters { get; }
        public T IdOfChangingItem { get; }
        public abstract Task Wait();
    }
}
