using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Maybe;

namespace AlviVel.Mobile.Client.Interrupts
{
    /// <summary>
    /// A change of the selected dog; the id is empty when no dog is selected.
    /// </summary>
    public interface IDogChangingSourceOfInterrupt : IChangingSourceOfInterrupt<Maybe<Id<Dog>>>
    {
    }
}
