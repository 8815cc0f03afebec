using System;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Maybe;
using AlviVel.Mobile.Client.Interrupts;

namespace AlviVel.Mobile.Marshalling
{
    /// <summary>
    /// Hands a change of the selected dog to every subscriber. While it is delivering, it counts as
    /// an interrupter that other work waits on.
    /// </summary>
    public interface IDogChangeActionMarshaller : IInterrupter
    {
        void AddToSubscribers(object subscriber, Func<Maybe<Id<Dog>>, Task> action);

        void Begin(Maybe<Id<Dog>> dogId);
    }
}
