/*
 * Runs commands, singly or as a sequence, and queries, returning CommandResult or QueryResult
 * asynchronously; the query overload limits T to reference types.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Common.CommandQuery
{
    public interface IExecutor
    {
        Task<IEnumerable<CommandResult>> ExecuteAsync(IEnumerable<IResultCommand> commands);

        Task<CommandResult> ExecuteAsync(IResultCommand resultCommand);

        Task<QueryResult<T>> ExecuteAsync<T>(IResultQuery<T> resultQuery)
            where T : class;
    }
}
