using System;
using LiteDB;
using AlviVel.Common.DataSync;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Support.Ranges;

namespace AlviVel.Common.Storage.LiteDB
{
    /// <summary>
    /// Range query over a time range; the LiteDB query it exposes is held in _query.
    /// </summary>
    public class LiteDbRangeQuery : LiteDbQuery
    {
        private readonly Query _query;

        /// <summary>
        /// Occurrences of the property under the partition whose occurrence time lies in the range,
        /// both ends included; times are stored as round-trip strings, which sort in time order.
        /// </summary>
        public LiteDbRangeQuery(NonEmptyString tableName, Guid partitionKey, PropertyName propertyName, UtcTimeRange range)
            : base(tableName, partitionKey, propertyName ?? throw new ArgumentNullException(nameof(propertyName)), (range ?? throw new ArgumentNullException(nameof(range))).Minimum)
        {
            _query = new Query
            {
                Where =
                {
                    Query.And(
                        Query.EQ("PartitionKey", partitionKey.ToString()),
                        Query.EQ("PropertyName", propertyName.Value),
                        Query.Between("OccurrenceTime", range.Minimum.ToString(), range.Maximum.ToString()))
                }
            };
        }

        /// <inheritdoc />
        public override sealed Query Query
        {
            get { return _query ?? throw new InvalidOperationException("[NullGuard] Return value of property 'LiteDB.Query AlviVel.Common.Storage.LiteDB.LiteDbRangeQuery::Query()' is null."); }
        }
    }
}
