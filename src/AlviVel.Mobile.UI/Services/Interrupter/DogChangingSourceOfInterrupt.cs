/*
 * Waits, for a change of dog id, until no interrupter is busy on behalf of another caller,
 * checking every 100 ms.
 */
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Maybe;
using AlviVel.Mobile.Client.Interrupts;

namespace AlviVel.Mobile.UI.Services.Interrupter
{
    public class DogChangingSourceOfInterrupt : ChangingCauseOfInterrupt<Maybe<Id<Dog>>>, IDogChangingSourceOfInterrupt
    {
        public DogChangingSourceOfInterrupt(object sender, Maybe<Id<Dog>> idOfChangingItem, params IInterrupter[] interupters)
            : base(sender, idOfChangingItem, interupters)
        {
        }

        public override async Task Wait()
        {
            if (Interrupters != null && Interrupters.Any())
            {
                // An interrupter running for this same Sender does not hold the loop, so a caller
                // never waits on its own work; the loop has no timeout.
                while (Interrupters.Any(interruptingAction => interruptingAction.IsInProgress && Sender != interruptingAction.CurrentCaller))
                {
                    await Task.Delay(100);
                }
            }
        }
    }
}
