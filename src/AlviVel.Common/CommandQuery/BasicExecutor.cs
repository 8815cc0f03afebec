/*
 * Runs commands and queries for callers and logs their failures; failed single commands are also
 * rolled back. The single-command overload awaits the command and, on failure, logs a warning and
 * calls its RollBack. If the rollback fails it throws; otherwise the failed result is replaced by
 * a rolled-back one. The batch overload runs commands in order without that handling, and the
 * query overload only logs failures.
 */
namespace AlviVel.Common.CommandQuery
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using AlviVel.Common.Logging;

    public class BasicExecutor : IExecutor
    {
        /// <summary>
        /// Shared with subclasses, which can override any of the three virtual overloads and log
        /// the same way.
        /// </summary>
        protected readonly ILogger _logger;

        public BasicExecutor(ILogger logger)
        {
            this._logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public virtual async Task<IEnumerable<CommandResult>> ExecuteAsync(IEnumerable<IResultCommand> commands)
        {
            var results = new List<CommandResult>();
            // Each command is awaited before the next starts, so results keep input order. A
            // failed result is added like any other and does not stop the loop.
            foreach (var resultCommand in commands)
            {
                var commandResult = await resultCommand.ExecuteAsync();
                results.Add(commandResult);
            }

            return results;
        }

        public virtual async Task<CommandResult> ExecuteAsync(IResultCommand resultCommand)
        {
            var result = await resultCommand.ExecuteAsync();
            if (result.Failed)
            {
                this._logger.Log(
                    LogEntry.Warn(this, LogData.Create("Execute Command failed: ", result, resultCommand))
                );
                // Rollback is called synchronously, only after the failed execution has finished.
                var rollBack = resultCommand.RollBack();
                if (rollBack.Failed)
                {
                    this._logger.Log(
                        LogEntry.Error(
                            this,
                            LogData.Create("Execute Command rollback failed: ", rollBack, resultCommand)
                        )
                    );
                    throw new Exception("Execute Command rollback failed");
                }

                // The caller gets a new rollback result with RolledBack true, so the original
                // failure's error survives only in the warning log.
                result = CommandResult.ExecutionRollback();
                this._logger.Log(LogEntry.Debug(this, "Execute Command rollback success"));
            }

            return result;
        }

        public virtual async Task<QueryResult<T>> ExecuteAsync<T>(IResultQuery<T> resultQuery) where T : class
        {
            var result = await resultQuery.Execute();
            if (result.Failed)
            {
                this._logger.Log(LogEntry.Warn(this, LogData.Create("ExecuteQuery failed: ", result, resultQuery)));
            }

            return result;
        }
    }
}
