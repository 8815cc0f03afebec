using System;
using LiteDB;
using AlviVel.Common.DataSync;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;

namespace AlviVel.Common.Storage.LiteDB
{
    /// <inheritdoc />
    public class LiteDbExactMatchQuery : LiteDbQuery
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LiteDbExactMatchQuery" /> class.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="partitionKey">The partition key.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="utcTime">The UTC time.</param>
        /// <exception cref="ArgumentNullException">
        /// tableName
        /// or
        /// propertyName
        /// or
        /// utcTime.
        /// </exception>
        public LiteDbExactMatchQuery(
            NonEmptyString tableName,
            Guid partitionKey,
            PropertyName propertyName,
            UtcTime utcTime)
            : base(tableName, partitionKey, propertyName, utcTime)
        {
            // The base constructor has already dereferenced tableName, so a null tableName fails
            // there before these checks run.
            if (tableName == null)
            {
                throw new ArgumentNullException(nameof(tableName));
            }

            if (propertyName == null)
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            if (utcTime == null)
            {
                throw new ArgumentNullException(nameof(utcTime));
            }
        }

        /// <inheritdoc />
        public override sealed Query Query
        {
            // The query matches documents whose _id equals the composed partition and row key.
            // This only finds a document if stored ids are built in the same
            // "{partition}_{property}_{time}" form.
            get { return new Query { Where = { Query.EQ("_id", FullQuery) } } ?? throw new InvalidOperationException("[NullGuard] Return value of property 'LiteDB.Query AlviVel.Common.Storage.LiteDB.LiteDbExactMatchQuery::Query()' is null."); }
        }
    }
}
