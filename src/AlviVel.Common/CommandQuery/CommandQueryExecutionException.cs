/*
 * Exception types that wrap an error raised while an executor ran a command or a query, keeping
 * both objects for whoever handles it. The abstract base builds the message from runtime type
 * names, and each subclass adds a typed property for its command or query.
 */
namespace AlviVel.Common.CommandQuery
{
    using System;
    using System.Threading.Tasks;

    public class CommandExecutionException : CommandQueryExecutionException
    {
        private readonly IResultCommand command;

        public CommandExecutionException(
            IResultCommand command,
            IExecutor executor,
            Exception inner
        ) : base(command, executor, inner)
        {
            this.command = command ?? throw new ArgumentNullException(nameof(command));
        }

        public IResultCommand Command => this.command ?? throw new InvalidOperationException();
    }

    public abstract class CommandQueryExecutionException : Exception
    {
        private readonly IExecutor executor;

        /// <summary>
        /// The message uses runtime type names: a TimeoutException thrown by a query class GetUser
        /// under BasicExecutor reads "There was an exception (TimeoutException) executing 'GetUser'
        /// using the 'BasicExecutor'".
        /// </summary>
        protected CommandQueryExecutionException(object commandOrQuery, IExecutor executor, Exception inner) 
            : base(
                $"There was an exception ({inner.GetType().Name}) executing '{commandOrQuery.GetType().Name}' using the '{executor.GetType().Name}'",
                inner
            )
        {
            this.executor = executor;
        }

        public IExecutor Executor => this.executor ?? throw new InvalidOperationException();
    }

    public class QueryExecutionException<T> : CommandQueryExecutionException where T : class
    {
        private readonly IResultQuery<T> resultQuery;

        public QueryExecutionException(
            IResultQuery<T> resultQuery,
            IExecutor executor,
            Exception inner
        ) : base(resultQuery, executor, inner)
        {
            this.resultQuery = resultQuery ?? throw new ArgumentNullException(nameof(resultQuery));
        }

        public IResultQuery<T> ResultQuery => this.resultQuery ?? throw new InvalidOperationException();
    }
}
