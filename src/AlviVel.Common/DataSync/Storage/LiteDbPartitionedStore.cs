/*
 * Stores values in LiteDB collections grouped by a partition key, with one collection per stored
 * type, named from the type with underscores as separators. Each value is wrapped in a
 * ValuePartitionDocument that holds its partition key, item key and value, and whose id joins the
 * two keys, so writing the same pair again upserts over the earlier document. Reads and writes all
 * run through PerformDbAction from the base class, and every collection open ensures indexes on
 * the partition and item key fields. GetPartition returns all values that share one partition key.
 */
namespace AlviVel.Common.DataSync.Storage
{
    using LiteDB;
    using AlviVel.Common.Extensions;
    using AlviVel.Common.Interfaces.Storage;
    using AlviVel.Common.Logging;
    using AlviVel.Common.Shared.DataTransfer;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    public class LiteDbPartitionedStore : LiteDbDocumentStore, IPartitionedStore
    {
        /// <summary>
        /// Short BSON field names used by the document attributes and by the index and query calls
        /// alike; renaming one means documents already stored under the old name no longer match
        /// queries.
        /// </summary>
        private const string PartitionKeyDbName = "p";
        private const string ItemKeyDbName = "i";
        private const string ValueDbName = "v";

        public LiteDbPartitionedStore(ILogger logger, ConnectionKey dbConnectionKey, BsonMapper mapper)
            : base(logger, dbConnectionKey, mapper)
        {
            if (logger is null)
            {
                throw new ArgumentNullException(nameof(logger), "[NullGuard] logger is null.");
            }

            if (dbConnectionKey == null)
            {
                throw new ArgumentNullException(nameof(dbConnectionKey), "[NullGuard] dbConnectionKey is null.");
            }

            if (mapper == null)
            {
                throw new ArgumentNullException(nameof(mapper), "[NullGuard] mapper is null.");
            }
        }

        public async Task PutRange<T>(object partitionKey, IEnumerable<T> items)
            where T : IIdentifiable
        {
            if (partitionKey == null)
            {
                throw new ArgumentNullException(nameof(partitionKey), "[NullGuard] partitionKey is null.");
            }

            if (items == null)
            {
                throw new ArgumentNullException(nameof(items), "[NullGuard] items is null.");
            }

            // Deferred LINQ: the documents are built only when Upsert enumerates them inside the
            // database action, and each item's Id serves as its item key.
            var documents = items.Select(i => CreateDocument(partitionKey, i.Id, i));

            await PerformDbAction(db => OpenCollection<T>(db, GetTableName<T>()).Upsert(documents)).ConfigureAwait(false);
        }

        public async Task Put<T>(object partitionKey, T item)
            where T : IIdentifiable
        {
            if (partitionKey == null)
            {
                throw new ArgumentNullException(nameof(partitionKey), "[NullGuard] partitionKey is null.");
            }

            if (item is null)
            {
                throw new ArgumentNullException(nameof(item), "[NullGuard] item is null.");
            }

            // Uses the item's Id as the item key, so Put(p, item) and Put(p, item.Id, item) write
            // the same document.
            await Put(partitionKey, item.Id, item).ConfigureAwait(false);
        }

        public async Task Put<T>(object partitionKey, object itemKey, T item)
        {
            if (partitionKey == null)
            {
                throw new ArgumentNullException(nameof(partitionKey), "[NullGuard] partitionKey is null.");
            }

            if (itemKey == null)
            {
                throw new ArgumentNullException(nameof(itemKey), "[NullGuard] itemKey is null.");
            }

            if (item == null)
            {
                throw new ArgumentNullException(nameof(item), "[NullGuard] item is null.");
            }

            var document = CreateDocument(partitionKey, itemKey, item);

            // Upsert replaces any document stored under the same partition and item key, because
            // the document id is built from both.
            await PerformDbAction(db => OpenCollection<T>(db, GetTableName<T>()).Upsert(document)).ConfigureAwait(false);
        }

        public async Task<List<T>> GetPartition<T>(object key)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key), "[NullGuard] key is null.");
            }

            var items = new List<T>();

            // The local function fills the outer list, so the results are there once the awaited
            // action returns; an empty partition gives an empty list.
            void GetPartition(LiteDatabase db)
            {
                // Matches field p against the key with skip 0 and limit int.MaxValue, which
                // returns every match; the collection name comes from the same expression
                // GetTableName uses, so it finds what Put wrote.
                var allItems = OpenCollection<T>(db, typeof(T).GetSeperatedClassNameFor("_")).Find(Query.EQ(PartitionKeyDbName, new BsonValue(key)), 0, int.MaxValue);

                items.AddRange(allItems.Select(d => d.Value));
            }

            await PerformDbAction(GetPartition).ConfigureAwait(false);

            return items;
        }

        private static string GetTableName<T>()
        {
            return typeof(T).GetSeperatedClassNameFor("_");
        }

        private static ValuePartitionDocument<T> CreateDocument<T>(object partitionKey, object itemId, T item)
        {
            return new ValuePartitionDocument<T>
            {
                ItemKey = itemId,
                PartitionKey = partitionKey,
                Value = item
            };
        }

        private static ILiteCollection<ValuePartitionDocument<T>> OpenCollection<T>(LiteDatabase db, string tableName)
        {
            var collection = db.GetCollection<ValuePartitionDocument<T>>(tableName);

            // EnsureIndex runs on every open, so each read and write also checks that both indexes
            // exist.
            collection.EnsureIndex(PartitionKeyDbName);
            collection.EnsureIndex(ItemKeyDbName);

            return collection;
        }

        private struct ValuePartitionDocument<T>
        {
            private string _id;
            [BsonId]
            public string Id
            {
                // Computed on first read from the keys' text joined by an underscore, e.g.
                // partition 7 and item abc give 7_abc; a value set during deserialisation is kept
                // as is.
                get { return _id ?? (_id = $"{PartitionKey}_{ItemKey}"); }
                set { _id = value; }
            }

            [BsonField(ItemKeyDbName)]
            public object ItemKey { get; set; }

            [BsonField(PartitionKeyDbName)]
            public object PartitionKey { get; set; }

            [BsonField(ValueDbName)]
            public T Value { get; set; }
        }
    }
}
