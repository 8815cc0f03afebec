/*
 * Turns table-query requests into LiteDB queries. Each Generate method checks its reference
 * arguments for null and wraps them in one of the LiteDbQuery subclasses. ToQuery later takes such
 * an ITableQuery back and returns the LiteDB Query it carries, so callers can hold queries only as
 * ITableQuery. Any query object that is not a LiteDbQuery is rejected when converted.
 */
using System;
using LiteDB;
using AlviVel.Common.DataSync;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;

namespace AlviVel.Common.Storage.LiteDB
{
    public class LiteDbQueryEngine : ITableQueryExtractor<Query>, ITableQueryGenerator
    {
        public Query ToQuery(ITableQuery tableQuery)
        {
            if (tableQuery == null)
            {
                throw new ArgumentNullException(nameof(tableQuery));
            }

            // Only LiteDbQuery subclasses carry a LiteDB Query, so any other ITableQuery
            // implementation fails here with InvalidOperationException instead of yielding a
            // result.
            if (!(tableQuery is LiteDbQuery query))
            {
                throw new InvalidOperationException($"The passed query is not a kind of '{nameof(LiteDbQuery)}'");
            }

            return query.Query ?? throw new InvalidOperationException("[NullGuard] Return value of method 'LiteDB.Query AlviVel.Common.Storage.LiteDB.LiteDbQueryEngine::ToQuery(AlviVel.Common.Storage.ITableQuery)' is null.");
        }

        /// <summary>
        /// Returns a LiteDbPartitionQuery, matching every stored occurrence of the property under
        /// the partition regardless of time; the Guid is a value type and so needs no null check.
        /// </summary>
        public ITableQuery GeneratePartitionQuery(
            NonEmptyString tableName,
            Guid partitionKey,
            PropertyName propertyName)
        {
            if (tableName == null)
            {
                throw new ArgumentNullException(nameof(tableName));
            }

            if (propertyName == null)
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            return new LiteDbPartitionQuery(tableName, partitionKey, propertyName) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Storage.ITableQuery AlviVel.Common.Storage.LiteDB.LiteDbQueryEngine::GeneratePartitionQuery(AlviVel.Common.Support.Naming.NonEmptyString,System.Guid,AlviVel.Common.DataSync.PropertyName)' is null.");
        }

        /// <summary>
        /// Returns a LiteDbRangeQuery, whose filter also limits OccurrenceTime to the range's
        /// Minimum through Maximum, both ends included, compared as the strings those times print
        /// as.
        /// </summary>
        public ITableQuery GenerateRangeQuery(
            NonEmptyString tableName,
            Guid partitionKey,
            PropertyName propertyName,
            UtcTimeRange range)
        {
            if (tableName == null)
            {
                throw new ArgumentNullException(nameof(tableName));
            }

            if (propertyName == null)
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            if (range == null)
            {
                throw new ArgumentNullException(nameof(range));
            }

            return new LiteDbRangeQuery(tableName, partitionKey, propertyName, range) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Storage.ITableQuery AlviVel.Common.Storage.LiteDB.LiteDbQueryEngine::GenerateRangeQuery(AlviVel.Common.Support.Naming.NonEmptyString,System.Guid,AlviVel.Common.DataSync.PropertyName,AlviVel.Common.Support.Ranges.UtcTimeRange)' is null.");
        }

        /// <summary>
        /// Gives the same filter as GeneratePartitionQuery, partition and property name with no
        /// time bound, but wrapped as a LiteDbPropertyQuery.
        /// </summary>
        public ITableQuery GeneratePropertyQuery(
            NonEmptyString tableName,
            Guid partitionKey,
            PropertyName propertyName)
        {
            if (tableName == null)
            {
                throw new ArgumentNullException(nameof(tableName));
            }

            if (propertyName == null)
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            return new LiteDbPropertyQuery(tableName, partitionKey, propertyName) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Storage.ITableQuery AlviVel.Common.Storage.LiteDB.LiteDbQueryEngine::GeneratePropertyQuery(AlviVel.Common.Support.Naming.NonEmptyString,System.Guid,AlviVel.Common.DataSync.PropertyName)' is null.");
        }

        /// <summary>
        /// Returns a LiteDbExactMatchQuery, which matches the document whose _id equals partition,
        /// property and time joined by underscores; the occurrence storage service uses it to find
        /// an occurrence already stored under the same key.
        /// </summary>
        public ITableQuery GenerateExactMatchQuery(
            NonEmptyString tableName,
            Guid partitionKey,
            PropertyName propertyName,
            UtcTime time)
        {
            if (tableName == null)
            {
                throw new ArgumentNullException(nameof(tableName));
            }

            if (propertyName == null)
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            if (time == null)
            {
                throw new ArgumentNullException(nameof(time));
            }

            return new LiteDbExactMatchQuery(tableName, partitionKey, propertyName, time) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Storage.ITableQuery AlviVel.Common.Storage.LiteDB.LiteDbQueryEngine::GenerateExactMatchQuery(AlviVel.Common.Support.Naming.NonEmptyString,System.Guid,AlviVel.Common.DataSync.PropertyName,AlviVel.Common.Time.UtcTime)' is null.");
        }
    }
}
