/*
 * Builds a LiteDB filter that selects every document in a table whose PartitionKey field equals
 * the partition Guid's string form and whose PropertyName field equals the property's value. The
 * query engine returns it from GeneratePartitionQuery and reads the filter back through ToQuery.
 */
using System;
using LiteDB;
using AlviVel.Common.DataSync;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.Storage.LiteDB
{
    public class LiteDbPartitionQuery : LiteDbQuery
    {
        private readonly Query _query;

        /// <summary>
        /// Every occurrence of the property stored under the partition.
        /// </summary>
        public LiteDbPartitionQuery(NonEmptyString tableName, Guid partitionKey, PropertyName propertyName)
            : base(tableName, partitionKey, propertyName ?? throw new ArgumentNullException(nameof(propertyName)), Time.UtcTime.Undefined)
        {
            // Built once in the constructor, so the getter below hands back this same instance on
            // every read; no time bound is applied.
            _query = new Query
            {
                Where = { Query.And(Query.EQ("PartitionKey", partitionKey.ToString()), Query.EQ("PropertyName", propertyName.Value)) }
            };
        }

        /// <inheritdoc />
        public override sealed Query Query
        {
            get { return _query ?? throw new InvalidOperationException("[NullGuard] Return value of property 'LiteDB.Query AlviVel.Common.Storage.LiteDB.LiteDbPartitionQuery::Query()' is null."); }
        }
    }
}
