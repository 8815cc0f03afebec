/*
 * Result of a query, holding data on success or an error definition on failure. Both factories
 * reject null, so a completed reference-type result always carries data.
 */
namespace AlviVel.Common.CommandQuery
{
    using System;

    using AlviVel.Common.Shared.Error;
    using AlviVel.Common.Shared.Monad;

    public class QueryResult<T> : Result<T>
    {
        private QueryResult(T data) : base(data)
        {
        }

        private QueryResult(ErrorDefinition errorDefinition) : base(errorDefinition)
        {
        }

        public static QueryResult<T> ExecutionCompleted(T data)
        {
            // For a non-nullable value type T this comparison is always false, so the check only
            // matters for reference and nullable types.
            if (data == null) throw new ArgumentNullException(nameof(data));
            return new QueryResult<T>(data) ??
                   throw new InvalidOperationException();
        }

        public static QueryResult<T> ExecutionFailed(ErrorDefinition errorDefinition)
        {
            if (errorDefinition == null) throw new ArgumentNullException(nameof(errorDefinition));
            return new QueryResult<T>(errorDefinition) ??
                   throw new InvalidOperationException();
        }
    }
}
