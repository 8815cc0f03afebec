/*
 * Runs a command or a query through an IExecutor after null-checking both arguments, and passes
 * the executor's result back through NotNull.
 */
using System.Threading.Tasks;
using AlviVel.Common.Guards;

namespace AlviVel.Common.CommandQuery
{
    public static class Execute
    {
        public static CommandResult Command(IResultCommand command, IExecutor executor)
        {
            Guard.NotNull(() => command);
            Guard.NotNull(() => executor);

            // GetAwaiter().GetResult() blocks the caller until the command finishes, and rethrows
            // a failure as its own exception rather than wrapped in an AggregateException.
            return executor.ExecuteAsync(command).GetAwaiter().GetResult().NotNull();
        }

        public static async Task<QueryResult<T>> Query<T>(IResultQuery<T> resultQuery, IExecutor executor) where T : class
        {
            Guard.NotNull(() => resultQuery);
            Guard.NotNull(() => executor);

            // The query path stays asynchronous, so the caller must await it.
            return (await executor.ExecuteAsync(resultQuery)).NotNull();
        }
    }
}
