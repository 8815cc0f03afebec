/*
 * Stores occurrences for a property update made to a syncable object.
 */
using System.Threading.Tasks;
using AlviVel.Common.UpdateTracking;

namespace AlviVel.Common.DataSync.Storage
{
    public interface IStoreOccurrences
    {
        Task StoreOccurrences(PropertyUpdate propertyUpdate, ISyncable syncable);
    }
}
