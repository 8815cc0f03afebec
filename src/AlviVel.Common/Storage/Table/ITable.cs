/*
 * Asynchronous operations on one table: create, update and delete items, check that the table
 * exists, and fetch occurrence entities that match an ITableQuery. Fetched entity types need
 * parameterless constructors.
 */
using AlviVel.Common.DataSync.Storage;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Common.Storage.Table
{
    public interface ITable
    {
        Task CreateItem<T>(T item);
        Task DeleteItem<T>(T item);
        Task UpdateItem<T>(T item);
        Task<bool> Exists();

        Task<IEnumerable<T>> GetItems<T>(ITableQuery query)
            where T : IOccurrenceEntity, new();
    }
}
