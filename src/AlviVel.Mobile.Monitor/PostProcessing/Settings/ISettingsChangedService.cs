/*
 * Tracks settings changes per dog: Get returns the stored settings bytes when there are any, and
 * SetFlag and ClearFlag mark or unmark the dog.
 */
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Maybe;

namespace AlviVel.Mobile.Monitor.PostProcessing.Settings
{
    public interface ISettingsChangedService
    {
        Task<Maybe<byte[]>> Get(Id<Dog> dogId);
        Task ClearFlag(Id<Dog> dogId);
        Task SetFlag(Id<Dog> dogId);
    }
}
