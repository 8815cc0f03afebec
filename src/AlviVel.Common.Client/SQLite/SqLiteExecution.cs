/*
 * Runs SQLite work one operation at a time through a single-slot semaphore, which stays closed
 * until the state machine reports this factory's database as ready. Each public entry point logs,
 * then waits on the semaphore unless bypassLock is set. It then opens a fresh connection from the
 * factory, runs the caller's delegate and, in a finally block, closes the connection and releases
 * the slot. Failures are logged with the method and caller and rethrown. The StateChanged handler
 * opens the slot when a ready event for this factory's file path arrives while the count is zero.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using AlviVel.Common.Extensions;
using AlviVel.Common.Logging;
using SQLite;

namespace AlviVel.Common.Client.SQLite
{
    [UsedImplicitly]
    internal class SqLiteExecution : IDbExecution<SQLiteAsyncConnection>
    {
        /// <summary>
        /// Holds at most one slot: count 1 means free and count 0 means held or not yet ready.
        /// </summary>
        private readonly System.Threading.SemaphoreSlim _semaphoreSlim;
        private readonly ISqLiteConnectionFactory _connectionFactory;
        private readonly IDatabaseStateMachine _stateMachine;
        private readonly ILogger _logger;

        /// <summary>
        /// Uses the shared DatabaseStateMachine.Instance; the other constructor accepts any
        /// IDatabaseStateMachine.
        /// </summary>
        internal SqLiteExecution(ISqLiteConnectionFactory connectionFactory, ILogger logger)
            : this(connectionFactory, DatabaseStateMachine.Instance, logger)
        {
        }

        internal SqLiteExecution(ISqLiteConnectionFactory connectionFactory, IDatabaseStateMachine stateMachine,
            ILogger logger)
        {
            _connectionFactory = connectionFactory;
            _stateMachine = stateMachine;
            _logger = logger;
            // The handler is attached for the lifetime of the state machine, which keeps this
            // instance reachable from it. It is attached before the state is read, so the database
            // cannot become ready unseen between the read and the attach.
            _stateMachine.StateChanged += UnlockSemaphore;
            // Example: if the state is Ready, the initial count is 1 and the first locked call
            // proceeds at once. Any other state gives 0, so every locked call waits until
            // UnlockSemaphore releases.
            _semaphoreSlim = _stateMachine.GetState(_connectionFactory) == DatabaseState.Ready
                ? new System.Threading.SemaphoreSlim(1, 1)
                : new System.Threading.SemaphoreSlim(0, 1);
        }

        /// <summary>
        /// The state machine raises this for state changes; IsReady filters them to this factory's
        /// database path.
        /// </summary>
        private void UnlockSemaphore(object sender, StateMachineEventArgs args)
        {
            _logger.Log(LogEntry.Debug(this, LogData.Create("StateChange Event Received", args)));
            // The count check keeps the release from exceeding the maximum of one; releasing a
            // full SemaphoreSlim throws SemaphoreFullException. A ready event raised before the
            // constructor has made the semaphore finds it null and is skipped.
            if (args.IsReady(_connectionFactory) && _semaphoreSlim?.CurrentCount == 0)
            {
                SemaphoreRelease(false);
            }
        }

        /// <summary>
        /// The bypassLock flag controls both the wait and the release, so a bypassed call neither
        /// blocks nor hands back a slot. The connection is created only after the wait, so queued
        /// callers hold no open connection.
        /// </summary>
        public async Task PerformDbAction(Func<SQLiteAsyncConnection, Task> function, [System.Runtime.CompilerServices.CallerMemberName]string caller = "", bool bypassLock = false)
        {
            _logger.Log(LogEntry.Debug(this, LogData.Create("Performing DbAction")));
            // Stays null if the wait or the factory throws, so finally closes only a connection
            // that was actually created.
            SQLiteAsyncConnection connection = null;
            try
            {
                ////This line makes it so that only one transaction can happen at a time.
                await SemaphoreWait(bypassLock, caller.AppendCallerMemberName());
                connection = _connectionFactory.CreateAsyncConnection();
                await function(connection);
            }
            catch (Exception e)
            {
                Log(e, nameof(PerformDbAction), caller.AppendCallerMemberName());
                // A bare throw keeps the original stack trace for the caller after the error is
                // logged.
                throw;
            }
            finally
            {
                if (connection != null)
                {
                    await connection.CloseAsync();
                }
                // Runs after the close, so the next waiting caller starts only once this
                // connection is closed.
                SemaphoreRelease(bypassLock, caller.AppendCallerMemberName());
            }
        }

        /// <summary>
        /// Same flow as PerformDbAction, but returns the delegate's result through
        /// PerformDbFunctionInner.
        /// </summary>
        public async Task<TResult> PerformDbFunction<TResult>(
            Func<SQLiteAsyncConnection, Task<TResult>> function, [System.Runtime.CompilerServices.CallerMemberName]string caller = "", bool bypassLock = false)
        {
            _logger.Log(LogEntry.Debug(this, LogData.Create("Performing DbFunction")));
            return await PerformDbFunctionInner(_connectionFactory.CreateAsyncConnection, function, caller.AppendCallerMemberName(), bypassLock);
        }

        /// <summary>
        /// Runs a non-query statement and returns the integer that ExecuteAsync yields.
        /// </summary>
        public async Task<int> ExecuteSql(string sql, [System.Runtime.CompilerServices.CallerMemberName]string caller = "", bool bypassLock = false)
        {
            // This local function shadows the public PerformDbFunction inside this method, so the
            // call below passes the local one.
            async Task<int> PerformDbFunction(SQLiteAsyncConnection c)
            {
                return await c.ExecuteAsync(sql);
            }

            _logger.Log(LogEntry.Debug(this, LogData.Create("Executing Sql ", sql)));
            return await PerformDbFunctionInner(_connectionFactory.CreateAsyncConnection, PerformDbFunction,
                caller.AppendCallerMemberName(), bypassLock);
        }

        /// <summary>
        /// T needs a parameterless constructor because QueryAsync&lt;T&gt; creates one object per
        /// returned row.
        /// </summary>
        public async Task<List<T>> QuerySql<T>(string sql, [System.Runtime.CompilerServices.CallerMemberName]string caller = "", bool bypassLock = false)
            where T : new()
        {
            async Task<List<T>> QueryDbFunction(SQLiteAsyncConnection c)
            {
                return await c.QueryAsync<T>(sql);
            }

            _logger.Log(LogEntry.Debug(this, LogData.Create("Querying Sql ", sql)));
            return await PerformDbFunctionInner(_connectionFactory.CreateAsyncConnection, QueryDbFunction, caller.AppendCallerMemberName(), bypassLock);
        }

        /// <summary>
        /// Takes the connection source as a delegate; all three callers pass
        /// _connectionFactory.CreateAsyncConnection.
        /// </summary>
        private async Task<T> PerformDbFunctionInner<T>(Func<SQLiteAsyncConnection> connectionFactory, Func<SQLiteAsyncConnection, Task<T>> function, string caller, bool bypassLock)
        {
            SQLiteAsyncConnection connection = null;
            try
            {
                ////This line makes it so that only one transaction can happen at a time.
                await SemaphoreWait(bypassLock, caller.AppendCallerMemberName());
                connection = connectionFactory();
                // Awaiting here, instead of returning the task, keeps the close and release in
                // finally from running until the delegate has finished.
                return await function(connection);
            }
            catch (Exception e)
            {
                Log(e, nameof(PerformDbFunctionInner), caller.AppendCallerMemberName());
                throw;
            }
            finally
            {
                if (connection != null)
                {
                    await connection.CloseAsync();
                }
                SemaphoreRelease(bypassLock, caller.AppendCallerMemberName());
            }
        }

        /// <summary>
        /// Writes an error entry naming the failing method and the caller chain.
        /// </summary>
        private void Log(Exception e, string method, string caller)
        {
            _logger.Log(LogEntry.Error(this,
                LogData.Create(e, $"{ method } failed. Called from \'{ caller }\'")));
        }

        /// <summary>
        /// Must be called exactly once for each non-bypassed SemaphoreWait. A release beyond the
        /// maximum of one throws SemaphoreFullException.
        /// </summary>
        private void SemaphoreRelease(bool bypassLock, [System.Runtime.CompilerServices.CallerMemberName]string caller = "")
        {
            if (!bypassLock)
            {
                _logger.Log(LogEntry.Debug(nameof(SemaphoreRelease),
                    LogData.Create("Releasing Semaphore", caller.AppendCallerMemberName())));
                _semaphoreSlim.Release();
            }
            else
            {
                _logger.Log(LogEntry.Debug(nameof(SemaphoreRelease),
                    LogData.Create("BypassedSemaphoreRelease", caller.AppendCallerMemberName())));
            }
        }

        /// <summary>
        /// Without a timeout or cancellation token, a locked call waits for as long as the database
        /// is not ready.
        /// </summary>
        private async Task SemaphoreWait(bool bypassLock, [System.Runtime.CompilerServices.CallerMemberName]string caller = "")
        {
            if (!bypassLock)
            {
                _logger.Log(LogEntry.Debug(nameof(SemaphoreWait),
                    LogData.Create("Waiting on Semaphore", caller.AppendCallerMemberName())));
                await _semaphoreSlim.WaitAsync();
            }
            else
            {
                _logger.Log(LogEntry.Debug(nameof(SemaphoreWait),
                    LogData.Create("BypassedSemaphoreWait", caller.AppendCallerMemberName())));
            }
        }
    }
}
