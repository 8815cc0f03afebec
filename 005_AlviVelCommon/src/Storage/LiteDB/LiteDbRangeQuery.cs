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

        /// <inheritdoc />
        public override sealed Query Query
        {
            get { return _query ?? throw new InvalidOperationException("[NullGuard] Return value of property 'LiteDB.Query AlviVel.Common.Storage.LiteDB.LiteDbRangeQuery::Query()' is null."); }
        }
    }
}
