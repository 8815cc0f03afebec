/*
 * Stores occurrence records as table entities of type TInternal and reads them back as
 * occurrences. Add, Update and Delete each go through Execute. Execute picks the table from the
 * record's ParentQualifier via the table name selector, turns the record into an entity with the
 * injected parse function and serialiser, then runs the write. Reads go the other way:
 * WhereInternal fetches entities from the table named in the query, and Where drops entities
 * flagged Deleted and converts the rest using the type cache and serialiser. Deletion is soft, so
 * removed rows stay in the table with Deleted set.
 */
using AlviVel.Common.Time;
using AlviVel.Common.DataSync.Records;
using AlviVel.Common.DataSync.Storage;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Logging;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Storage;
using AlviVel.Common.Storage.Table;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AlviVel.Common.Services.Storage
{
    public class TableStorageTabularOccurrencesRepository<TInternal> : ITabularRepository<IOccurrenceRecord<object>, TInternal, IOccurrence<object>>
        where TInternal : class, IOccurrenceEntity, new()
    {
        private readonly ISerialisation _serialiser;
        private readonly ILogger _logger;
        /// <summary>
        /// Resolves type qualifiers to CLR types when stored entities are turned back into
        /// occurrences.
        /// </summary>
        private readonly IConvert<TypeQualifier, Type> _typeCache;
        /// <summary>
        /// Builds a fresh entity from a record; Execute calls it once per write, after the table
        /// has been looked up.
        /// </summary>
        private readonly Func<IOccurrenceRecord<object>, ISerialisation, TInternal> _entityParseFunction;
        /// <summary>
        /// Maps a record's ParentQualifier to a table name; used only on the write path, while
        /// reads take the table name from the query.
        /// </summary>
        private readonly IConditionalSelector<TypeQualifier, NonEmptyString> _tableNameSelector;
        private readonly IStorageClient _storageClient;

        /// <summary>
        /// All six dependencies are required; any null throws ArgumentNullException before any
        /// field is assigned.
        /// </summary>
        public TableStorageTabularOccurrencesRepository(IStorageClient storageClient, ISerialisation serialiser, ILogger logger, IConvert<TypeQualifier, Type> typeCache, IConditionalSelector<TypeQualifier, NonEmptyString> tableNameSelector, Func<IOccurrenceRecord<object>, ISerialisation, TInternal> entityParseFunction)
        {
            if (storageClient == null)
            {
                throw new ArgumentNullException(nameof(storageClient), "[NullGuard] storageClient is null.");
            }
            if ((Object)serialiser == null)
            {
                throw new ArgumentNullException(nameof(serialiser), "[NullGuard] serialiser is null.");
            }
            if ((Object)logger == null)
            {
                throw new ArgumentNullException(nameof(logger), "[NullGuard] logger is null.");
            }
            if (typeCache == null)
            {
                throw new ArgumentNullException(nameof(typeCache), "[NullGuard] typeCache is null.");
            }
            if ((Object)tableNameSelector == null)
            {
                throw new ArgumentNullException(nameof(tableNameSelector), "[NullGuard] tableNameSelector is null.");
            }
            if (entityParseFunction == null)
            {
                throw new ArgumentNullException(nameof(entityParseFunction), "[NullGuard] entityParseFunction is null.");
            }
            this._storageClient = storageClient;
            this._serialiser = serialiser;
            this._logger = logger;
            this._typeCache = typeCache;
            this._tableNameSelector = tableNameSelector;
            this._entityParseFunction = entityParseFunction;

        }

        public async Task Add(IOccurrenceRecord<object> data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data), "[NullGuard] data is null.");
            }
            await Execute(data, (table, entity) => table.CreateItem(entity));
        }

       public async Task Delete(IOccurrenceRecord<object> data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data), "[NullGuard] data is null.");
            }
            // Soft delete: the parsed entity is marked Deleted and written with UpdateItem, so the
            // row remains in the table and Where later filters it out, while a predicate passed to
            // Any still sees it.
            await Execute(data, (ITable table, TInternal entity) =>
            {
                entity.Deleted = true;
                return table.UpdateItem(entity);
            });
        }

    public async Task Update(IOccurrenceRecord<object> newData)
        {
            if (newData == null)
            {
                throw new ArgumentNullException(nameof(newData), "[NullGuard] newData is null.");
            }
            await Execute(newData, (table, entity) => table.UpdateItem(entity));
        }

       public Task UpdateRange(IEnumerable<IOccurrenceRecord<object>> data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data), "[NullGuard] data is null.");
            }
            throw new NotImplementedException("Updating in bulk occurrences into TS not supported.");
        }

        /// <summary>
        /// Shared write path: logs the record, resolves its table through the selector, then hands
        /// the table and a newly parsed entity to the action, whose task is awaited so storage
        /// failures reach the caller.
        /// </summary>
        private async Task Execute(IOccurrenceRecord<object> data, Func<ITable, TInternal, Task> action)
        {

            this._logger.Log(LogEntry.Debug(this, LogData.Create("Executing table action", new object[] { data })));
            var tableName = this._tableNameSelector.SelectUsing(data.ParentQualifier);
            var table = this._storageClient.GetTable(tableName.Value);
            
            await action(table, this._entityParseFunction(data, this._serialiser));
        }

        private IOccurrence<object> ConvertToOccurrence(TInternal entity)
        {
            return entity.ToOccurrence(this._typeCache, this._serialiser);
        }

        /// <summary>
        /// Unlike Where, no Deleted filter is applied here, so the predicate also sees soft-deleted
        /// entities; a missing table yields an empty sequence and therefore false.
        /// </summary>
        public async Task<bool> Any(ITableQuery query, Func<TInternal, bool> predicate)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query", "[NullGuard] query is null.");
            }
            if (predicate == null)
            {
                throw new ArgumentNullException("predicate", "[NullGuard] predicate is null.");
            }
            IEnumerable<TInternal> internals = await WhereInternal(query);
            return System.Linq.Enumerable.Any(internals, predicate);
        }

        public async Task<IEnumerable<IOccurrence<object>>> Where(ITableQuery query)
        {
            if (query == null)
            {
                throw new ArgumentNullException(nameof(query), "[NullGuard] query is null.");
            }

            var internals = await WhereInternal(query);
            // Select is deferred, so ToOccurrence runs each time the returned sequence is
            // enumerated rather than before this method returns, and conversion errors surface at
            // the caller.
            var result = internals
                .Where(e => e.Deleted.Equals(false))
                .Select(entity => entity.ToOccurrence(this._typeCache, this._serialiser));

            this._logger.Log(LogEntry.Debug(this, LogData.Create("Converted occurrences returned from GetRange:", new object[] { result })));
            return result ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<System.Collections.Generic.IEnumerable`1<AlviVel.Common.Support.IOccurrence`1<System.Object>>> AlviVel.Common.Services.Storage.TableStorageTabularOccurrencesRepository`1::Where(AlviVel.Common.Storage.ITableQuery)' is null.");
        }


        /// <summary>
        /// Shared read path for Any and Where; the table comes from query.TableName, not from the
        /// table name selector.
        /// </summary>
        private async Task<IEnumerable<TInternal>> WhereInternal(ITableQuery query)
        {
            this._logger.Log(LogEntry.Debug(this, LogData.Create("Performing where/get on repository", new object[] {query})));

            var table = _storageClient.GetTable(query.TableName);

            // Checking existence first turns a table that was never written into an empty result
            // instead of a query against a missing table.
            var tableExists = await table.Exists();
            if (!tableExists)
            {
                this._logger.Log(LogEntry.Debug(this, "Table does not exist, returning empty occurrences"));
                return Enumerable.Empty<TInternal>();
            }

            return await table.GetItems<TInternal>(query);
        }
    }
}
