using System;
using AlviVel.Common.DataSync;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;

namespace AlviVel.Common.Storage
{
    /// <summary>
    /// A generator for table query parts.
    /// </summary>
    public interface ITableQueryGenerator
    {
        /// <summary>
        /// Instantiates a new instance of the <see cref="ITableQuery"/> interface.
        /// </summary>
        /// <param name="partitionKey">Represents the partition key of the query.</param>
        /// <returns>An instance of a <see cref="ITableQuery"/>.</returns>
        ITableQuery GeneratePartitionQuery(NonEmptyString tableName, Guid partitionKey, PropertyName propertyName);

        /// <summary>
        /// Instantiates a new instance of the <see cref="ITableQuery"/> interface.
        /// </summary>
        /// <param name="partitionKey">Represents the partition key of the query.</param>
        /// <param name="range">Represents the time range of the query.</param>
        /// <returns>An instance of a <see cref="ITableQuery"/>.</returns>
        ITableQuery GenerateRangeQuery(NonEmptyString tableName, Guid partitionKey, PropertyName propertyName, UtcTimeRange range);

        /// <summary>
        /// Builds a query for a single property within one partition of the named table.
        /// </summary>
        ITableQuery GeneratePropertyQuery(NonEmptyString tableName, Guid partitionKey, PropertyName propertyName);

        /// <summary>
        /// Builds a query for the entry at exactly the given UTC time, within one partition.
        /// </summary>
        ITableQuery GenerateExactMatchQuery(NonEmptyString tableName, Guid partitionKey, PropertyName propertyName, UtcTime time);
    }
}
