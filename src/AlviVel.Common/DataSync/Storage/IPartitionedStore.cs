/*
 * Stores items under a partition key, singly or as a range, and reads a whole partition back as a
 * list. The Put and PutRange overloads for identifiable items take no explicit key, while the
 * third Put takes one.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Interfaces.Storage;

namespace AlviVel.Common.DataSync.Storage
{
    public interface IPartitionedStore
    {
        Task PutRange<T>(object partitionKey, IEnumerable<T> item)
            where T : IIdentifiable;

        Task Put<T>(object partitionKey, T item)
            where T : IIdentifiable;

        Task Put<T>(object partitionKey, object key, T item);

        Task<List<T>>? GetPartition<T>(object key);
    }
}
