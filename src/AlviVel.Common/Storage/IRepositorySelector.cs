/*
 * Picks repositories in two ways. Select returns an async writable repository for a given
 * identifiable object. SelectEncapsulated returns a repository that pairs a syncable type with its
 * stored entity type, which needs a parameterless constructor.
 */
using AlviVel.Common.DataSync;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Interfaces.Storage.Async;

namespace AlviVel.Common.Storage
{
    public interface IRepositorySelector
    {
        IAsyncWritableRepository<T> Select<T>(T identifiable)
            where T : class, IIdentifiable;

        IAsyncEncapsulatedRepository<TSyncable, TStored> SelectEncapsulated<TSyncable, TStored>()
            where TSyncable : class, ISyncable
            where TStored : class, IStorableEntity, new();
    }
}
