/*
 * Stores and reads timestamped occurrence records in LiteDB collections, picking each record's
 * collection from its parent qualifier through the table name selector. Writes map each record to
 * an OccurrenceDocument with the injected mapper and run inside PerformDbAction from the base
 * store. Reads translate a table query, drop documents flagged Deleted and deserialise each stored
 * value using the type resolved from its data type qualifier. Deleting is a soft delete: the
 * document is upserted with Deleted set, so it stays in its collection but Where and Any no longer
 * return it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using LiteDB;
using AlviVel.Common.DataSync.Records;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Logging;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Storage;
using AlviVel.Common.Storage.LiteDB;
using AlviVel.Common.Storage.Table;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataSync.Storage
{
    public class LiteDbOccurrenceRepository :
        LiteDbDocumentStore,
        ITabularRepository<IOccurrenceRecord<object>, IOccurrenceEntity, IOccurrence<object>>
    {
        /// <summary>
        /// Built here rather than injected; it turns an ITableQuery into the LiteDB query that
        /// WhereInternal runs.
        /// </summary>
        private readonly LiteDbQueryEngine _queryEngine;
        private readonly ISerialisation _serialisation;
        private readonly TypeCache _typeCache;
        private readonly IMap _map;
        /// <summary>
        /// Used on every write path, while reads take the table name directly from the query, so
        /// both must yield the same name for a record to be found again.
        /// </summary>
        private readonly IConditionalSelector<TypeQualifier, NonEmptyString> _tableNameSelector;

        public LiteDbOccurrenceRepository(
            LiteDbConnectionKey dbConnectionKey,
            ISerialisation serialisation,
            ILogger logger,
            TypeCache typeCache,
            BsonMapper bsonMapper,
            IMap map,
            IConditionalSelector<TypeQualifier, NonEmptyString> tableNameSelector)
            : base(logger, dbConnectionKey, bsonMapper)
        {
            if (dbConnectionKey == null) throw new ArgumentNullException(nameof(dbConnectionKey), "[NullGuard] dbConnectionKey is null.");
            if (serialisation == null) throw new ArgumentNullException(nameof(serialisation), "[NullGuard] serialisation is null.");
            if (logger == null) throw new ArgumentNullException(nameof(logger), "[NullGuard] logger is null.");
            if (typeCache == null) throw new ArgumentNullException(nameof(typeCache), "[NullGuard] typeCache is null.");
            if (bsonMapper == null) throw new ArgumentNullException(nameof(bsonMapper), "[NullGuard] bsonMapper is null.");
            if (map == null) throw new ArgumentNullException(nameof(map), "[NullGuard] map is null.");
            if (tableNameSelector == null) throw new ArgumentNullException(nameof(tableNameSelector), "[NullGuard] tableNameSelector is null.");

            _queryEngine = new LiteDbQueryEngine();
            _serialisation = serialisation;
            _typeCache = typeCache;
            _map = map;
            _tableNameSelector = tableNameSelector;
            // The token comes from the base store, and its timer starts now, so it cancels once
            // LockTimeout has passed since construction, not per call.
            _tokenSource.CancelAfter(dbConnectionKey.LockTimeout);
        }

        public async Task<IEnumerable<IOccurrence<object>>> Where(ITableQuery query)
        {
            if (query == null) throw new ArgumentNullException(nameof(query), "[NullGuard] query is null.");

            // Documents come back already stripped of soft-deleted entries.
            var documents = await WhereInternal(query);
            
            // Select is lazy, so deserialisation happens when the caller enumerates the result and
            // is repeated on each enumeration.
            var output = documents
                .Select(d => new Occurrence<object>(
                    d.OccurrenceTime,
                    _serialisation.Deserialise(
                        d.Value,
                        _typeCache.Convert(d.DataTypeQualifier))));

            if (output == null) throw new InvalidOperationException("[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<System.Collections.Generic.IEnumerable`1<AlviVel.Common.Support.IOccurrence`1<System.Object>>> AlviVel.Common.DataSync.Storage.LiteDbOccurrenceRepository::Where(AlviVel.Common.Storage.ITableQuery)' is null.");

            return output;
        }

        public async Task<bool> Any(ITableQuery query, Func<IOccurrenceEntity, bool> predicate)
        {
            if (query == null) throw new ArgumentNullException(nameof(query), "[NullGuard] query is null.");
            if (predicate == null) throw new ArgumentNullException(nameof(predicate), "[NullGuard] predicate is null.");

            var documents = await WhereInternal(query);
            // The predicate runs in memory over the full non-deleted result of the query, so an
            // empty table or no matches gives false.
            return documents.Any(predicate);
        }

        public async Task UpdateRange(IEnumerable<IOccurrenceRecord<object>> data)
        {
            if (data == null) throw new ArgumentNullException(nameof(data), "[NullGuard] data is null.");

            // Materialised once so the emptiness check and the mapping both see the same items
            // even if the caller passed a lazy or single-pass sequence.
            var list = data.ToList();

            // An empty input returns before any database action is started.
            if (!list.Any()) return;

            // The mapping is lazy and only runs inside the database action, when the grouping
            // enumerates it.
            var mapped = list.Select(d => new { d.ParentQualifier, Document = _map.MapTo<OccurrenceDocument>(d) });

            await PerformDbAction(db =>
            {
                // Each record goes to the table chosen by its own parent qualifier.
                foreach (var group in mapped.GroupBy(m => _tableNameSelector.SelectUsing(m.ParentQualifier)))
                {
                    // One Upsert call per table name rather than per record; for example, three
                    // records whose qualifiers select tables X, X and Y give two calls, one with
                    // two documents and one with a single document.
                    OpenCollection(db, group.Key).Upsert(group.Select(m => m.Document));
                }
            });
        }

        public async Task Add(IOccurrenceRecord<object> data)
        {
            if (data == null) throw new ArgumentNullException(nameof(data), "[NullGuard] data is null.");

            // Add goes through Insert rather than Upsert, so an Id that already exists in the
            // collection is rejected by LiteDB instead of being replaced.
            var document = _map.MapTo<OccurrenceDocument>(data);

            await AddInternal(data.ParentQualifier, document);
        }

        public async Task Delete(IOccurrenceRecord<object> data)
        {
            if (data == null) throw new ArgumentNullException(nameof(data), "[NullGuard] data is null.");

            var document = _map.MapTo<OccurrenceDocument>(data);

            // The flag is written rather than removing the document, and WhereInternal filters on
            // it.
            document.Deleted = true;

            await UpdateInternal(data.ParentQualifier, document);
        }

        public async Task Update(IOccurrenceRecord<object> newData)
        {
            if (newData == null) throw new ArgumentNullException(nameof(newData), "[NullGuard] newData is null.");

            var document = _map.MapTo<OccurrenceDocument>(newData);

            // Shares UpdateInternal with Delete; the only difference is that Delete sets the
            // Deleted flag first.
            await UpdateInternal(newData.ParentQualifier, document);
        }

        private async Task UpdateInternal(TypeQualifier parentQualifier, OccurrenceDocument document)
        {
            await PerformDbAction(db =>
            {
                var tableName = _tableNameSelector.SelectUsing(parentQualifier);

                var col = OpenCollection(db, tableName);

                // Keyed on the document's Id: a missing Id inserts a new document, an existing one
                // is replaced in full.
                col.Upsert(document.Id, document);
            });
        }

        private async Task<IEnumerable<IOccurrenceEntity>> WhereInternal(ITableQuery query)
        {
            // Filled inside the database action so the results are fully read before that action
            // ends.
            var documents = new List<IOccurrenceEntity>();

            await PerformDbAction(db =>
            {
                var col = OpenCollection(db, query.TableName);

                var liteQuery = _queryEngine.ToQuery(query);

                // The second argument is a skip count of zero and no limit is given, so every
                // match is returned.
                var discovered = col.Find(liteQuery, 0);

                // Soft-deleted documents are filtered after the fetch, not in the LiteDB query, so
                // they are still read from disk.
                documents.AddRange(discovered.Where(d => !d.Deleted));
            });

            return documents;
        }

        private async Task AddInternal(TypeQualifier parentQualifier, OccurrenceDocument document)
        {
            await PerformDbAction(db =>
            {
                var tableName = _tableNameSelector.SelectUsing(parentQualifier);

                OpenCollection(db, tableName).Insert(document);
            });
        }

        /// <summary>
        /// Runs on every read and write; EnsureIndex creates an index only when it is missing, so
        /// repeated calls leave existing indexes as they are.
        /// </summary>
        private static ILiteCollection<OccurrenceDocument> OpenCollection(LiteDatabase db, string tableName)
        {
            var col = db.GetCollection<OccurrenceDocument>(tableName);
            col.EnsureIndex(d => d.PartitionKey);
            col.EnsureIndex(d => d.RowKey);
            col.EnsureIndex(d => d.ActionTime);
            col.EnsureIndex(d => d.PropertyName);
            return col;
        }
    }
}
