/*
 * Holds the table name, partition key and row key shared by every LiteDB table query, and leaves
 * each subclass to supply the LiteDB Query that LiteDbQueryEngine.ToQuery returns.
 */
using System;
using LiteDB;
using AlviVel.Common.DataSync;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Identification;
using AlviVel.Common.Time;

namespace AlviVel.Common.Storage.LiteDB
{
    public abstract class LiteDbQuery : ITableQuery
    {
        private readonly string _tableName;
        private readonly string _partitionKey;
        private readonly string _rowKey;

        protected LiteDbQuery(
            NonEmptyString tableName,
            Guid partitionKey,
            PropertyName propertyName,
            UtcTime utcTime)
        {
            _tableName = tableName.Value;
            // Guid.ToString gives the default hyphenated 36-character form, the same text the
            // subclasses compare against the PartitionKey field.
            _partitionKey = partitionKey.ToString();
            // Joins whatever the property name and time print as with an underscore; if they print
            // as Speed and T, the row key is Speed_T.
            _rowKey = $"{propertyName}_{utcTime}";
        }

        public string FullQuery
        {
            // The exact-match query compares this string with the document _id, so row key Speed_T
            // under partition P gives P_Speed_T.
            get { return PartitionKey + "_" + RowKey ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.Storage.LiteDB.LiteDbQuery::FullQuery()' is null."); }
        }

        public string TableName
        {
            get { return _tableName ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.Storage.LiteDB.LiteDbQuery::TableName()' is null."); }
        }

        public string PartitionKey
        {
            get { return _partitionKey ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.Storage.LiteDB.LiteDbQuery::PartitionKey()' is null."); }
        }

        public string RowKey
        {
            get { return _rowKey ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.Storage.LiteDB.LiteDbQuery::RowKey()' is null."); }
        }

        public abstract Query Query { get; }
    }
}
