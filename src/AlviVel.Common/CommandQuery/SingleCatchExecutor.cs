/*
 * Runs commands and queries through the base executor and turns any exception into a logged,
 * failed result instead of letting it propagate. The batch overload awaits each command in turn
 * through the single-command overload. That overload records a thrown exception in the _fatalError
 * field, and the batch reads the field after each command and stops there. The flag is cleared at
 * the start of each batch and set by both single-item overloads, so it belongs to the instance
 * rather than to one call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.CommandQuery;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Error;

namespace AlviVel.Common.CommandQuery
{
    /// <summary>
    /// Isolates all Commands (atomic handlers) - and terminate any that are failed.
    ///
    /// Should be used for background Commands/Queries (such as: SNS, CM, HOH ...) that are independent.
    /// </summary>
    public class SingleCatchExecutor : BasicExecutor
    {
        public SingleCatchExecutor(ILogger logger) : base(logger)
        {
            // This check runs only after the base constructor has already received the logger.
            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger), "[NullGuard] logger is null.");
            }
        }

        /// <summary>
        /// Set only in the catch blocks below and cleared only at the start of the batch method. A
        /// command that returns a failed result without throwing leaves it false, so the batch
        /// carries on.
        /// </summary>
        private bool _fatalError;

        /// <summary>
        /// Invokes all a COMMAND handlers to ensure they are all executed.
        /// 
        /// If a command fails to handle the request the execution is seized.
        /// </summary>
        public override async Task<IEnumerable<CommandResult>> ExecuteAsync(IEnumerable<IResultCommand> commands)
        {
            if (commands == null)
            {
                throw new ArgumentNullException(nameof(commands), "[NullGuard] commands is null.");
            }

            var results = new List<CommandResult>();

            // Clearing the flag first stops a failure from an earlier call on this instance from
            // ending the new batch after its first command.
            _fatalError = false;

            // Commands run one after another, never in parallel. Example: for A, B and C where B
            // throws, the results hold A's result and B's failed result, and C is never executed.
            foreach (var command in commands)
            {
                var result = await ExecuteAsync(command);

                results.Add(result);

                if (_fatalError)
                {
                    break;
                }
            }

            if (results == null)
            {
                throw new InvalidOperationException("[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<System.Collections.Generic.IEnumerable`1<AlviVel.Common.CommandQuery.CommandResult>> AlviVel.Common.CommandQuery.SingleCatchExecutor::ExecuteAsync(System.Collections.Generic.IEnumerable`1<AlviVel.Common.CommandQuery.IResultCommand>)' is null.");
            }
            return results;
        }

        /// <summary>
        /// Invokes a COMMAND handlers to ensure it is executed.
        /// </summary>
        public override async Task<CommandResult> ExecuteAsync(IResultCommand resultCommand)
        {
            if (resultCommand == null)
            {
                throw new ArgumentNullException(nameof(resultCommand), "[NullGuard] resultCommand is null.");
            }

            CommandResult result;

            try
            {
                result = await base.ExecuteAsync(resultCommand);
            }
            catch (Exception ex)
            {
                // The flag is set here because this method returns normally after an exception.
                // The flag is the only way the batch loop learns that it should stop.
                _fatalError = true;

                _logger.Log(LogLevel.Error, this, ex);

                // The failed result carries the fixed code SingleCatchExecutorResultError and the
                // exception message. The exception object itself goes only to the logger.
                result = CommandResult.ExecutionFailed(new ErrorDefinition("SingleCatchExecutorResultError", ex.Message));
            }

            if (result == null)
            {
                throw new InvalidOperationException("[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<AlviVel.Common.CommandQuery.CommandResult> AlviVel.Common.CommandQuery.SingleCatchExecutor::ExecuteAsync(AlviVel.Common.CommandQuery.IResultCommand)' is null.");
            }
            return result;
        }

        public override async Task<QueryResult<T>> ExecuteAsync<T>(IResultQuery<T> resultQuery)
        {
            if (resultQuery == null)
            {
                throw new ArgumentNullException(nameof(resultQuery), "[NullGuard] resultQuery is null.");
            }

            QueryResult<T> result;

            try
            {
                result = await base.ExecuteAsync(resultQuery);
            }
            catch (Exception ex)
            {
                // Queries are handled the same way, with their own error code. The flag is set
                // here too, although only the command batch reads it, and that batch clears it
                // before starting.
                _fatalError = true;

                _logger.Log(LogLevel.Error, this, ex);

                result = QueryResult<T>.ExecutionFailed(new ErrorDefinition("SingleCatchExecutorQueryResultError", ex.Message));
            }

            if (result == null)
            {
                throw new InvalidOperationException("[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<AlviVel.Common.CommandQuery.QueryResult`1<T>> AlviVel.Common.CommandQuery.SingleCatchExecutor::ExecuteAsync(AlviVel.Common.CommandQuery.IResultQuery`1<T>)' is null.");
            }
            return result;
        }
    }
}
