using System;
using LiteDB;
using AlviVel.Common.DataSync;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.Storage.LiteDB
{
    /// <summary>
    /// Partition query; the LiteDB query it exposes is held in _query.
    /// </summary>
    public class LiteDbPartitionQuery : LiteDbQuery
    {
        private readonly Query _query;

        /// <inheritdoc />
        public override sealed Query Query
        {
            get { return _query ?? throw new InvalidOperationException("[NullGuard] Return value of property 'LiteDB.Query AlviVel.Common.Storage.LiteDB.LiteDbPartitionQuery::Query()' is null."); }
        }
    }
}
