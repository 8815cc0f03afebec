/*
 * Runs database work on a new connection per call, closes that connection afterwards, and gates
 * the work behind a semaphore that stays closed until the file's state becomes Ready. The
 * semaphore starts open only if the state machine already reports Ready; otherwise the
 * StateChanged handler releases it when a Ready event for this file arrives. Once open, it admits
 * one caller at a time, so ordinary calls run one after another. Callers that pass bypassLock skip
 * both the wait and the release, which lets the migrator run scripts before Ready. Every failure
 * is logged with its caller name and rethrown.
 */
using AlviVel.Common.Extensions;
using AlviVel.Common.Logging;
using SQLite;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Client.SqLite
{
    internal class SqLiteExecution: IDbExecution<SQLiteAsyncConnection>
    {
        /// <summary>
        /// This semaphore has a maximum count of 1. It acts both as the Ready gate and as the lock
        /// that serialises ordinary calls.
        /// </summary>
        private readonly SemaphoreSlim _semaphoreSlim;
        private readonly ISqLiteConnectionFactory _connectionFactory;
        private readonly IDatabaseStateMachine _stateMachine;
        private readonly ILogger _logger;

        internal SqLiteExecution(
            ISqLiteConnectionFactory connectionFactory, 
            ILogger logger) : this(connectionFactory, DatabaseStateMachine.Instance, logger)
        { }

        internal SqLiteExecution(
            ISqLiteConnectionFactory connectionFactory,
            IDatabaseStateMachine stateMachine,
            ILogger logger)
        {
            _connectionFactory = connectionFactory;
            _stateMachine = stateMachine;
            _logger = logger;
            // Attached before the state is read, so the file cannot become Ready unseen between
            // the read and the attach.
            _stateMachine.StateChanged += UnlockSemaphore;
            // Starting at count 0 makes every non-bypassing call wait until UnlockSemaphore
            // releases the semaphore.
            _semaphoreSlim = _stateMachine.GetState(_connectionFactory) == DatabaseState.Ready ? new SemaphoreSlim(1, 1) : new SemaphoreSlim(0, 1);
        }

        private void UnlockSemaphore(object sender, StateMachineEventArgs args)
        {
            _logger.Log(LogEntry.Debug(this, LogData.Create("StateChange Event Received",args)));

            // Events for other file paths, or for states other than Ready, leave the semaphore
            // alone.
            if (args.IsReady(_connectionFactory))
            {
                // Release only at count 0, because releasing at the maximum of 1 throws
                // SemaphoreFullException. An event raised before the constructor has made the
                // semaphore finds it null and is skipped.
                if (_semaphoreSlim?.CurrentCount == 0)
                {
                    // Passing false makes this a real release rather than a skipped bypass
                    // release.
                    SemaphoreRelease(false);
                }
            }
        }

        public async Task PerformDbAction(Func<SQLiteAsyncConnection, Task> function, [CallerMemberName] string caller = "", bool bypassLock = false)
        {
            _logger.Log(LogEntry.Debug(this, LogData.Create("Performing DbAction")));


            SQLiteAsyncConnection connection = null;
            try
            {
                // The connection is created only after the wait, so callers do not hold open
                // connections while they are blocked.
                await SemaphoreWait(bypassLock,caller.AppendCallerMemberName("PerformDbAction"));
                 
                connection = _connectionFactory.CreateAsyncConnection();

                await function(connection);
            }
            catch (Exception e)
            {
                Log(e, "PerformDbAction", caller.AppendCallerMemberName("PerformDbAction"));
                throw;
            }
            finally
            {
                if (connection != null)
                {
                    // The connection is closed before the semaphore is released, so the next
                    // caller does not open a connection while this one is still closing.
                    await connection.CloseAsync(); 
                }
                SemaphoreRelease(bypassLock,caller.AppendCallerMemberName("PerformDbAction"));
            }

          
        }

        public async Task<TResult> PerformDbFunction<TResult>(Func<SQLiteAsyncConnection, Task<TResult>> function, [CallerMemberName] string caller = "", bool bypassLock = false)
        {
            _logger.Log(LogEntry.Debug(this, LogData.Create("Performing DbFunction")));

             // The factory method itself is passed rather than a connection, so the connection is
             // opened only after the semaphore wait.
             return await PerformDbFunctionInner(_connectionFactory.CreateAsyncConnection, function, caller.AppendCallerMemberName("PerformDbFunction"),bypassLock);
        }


        public async Task<int> ExecuteSql(string sql, [CallerMemberName] string caller = "", bool bypassLock = false)
        {

            _logger.Log(LogEntry.Debug(this, LogData.Create("Executing Sql ", sql)));

            return await PerformDbFunctionInner(_connectionFactory.CreateAsyncConnection,
                    async c => await c.ExecuteAsync(sql),
                    caller.AppendCallerMemberName("ExecuteSql"),
                    bypassLock);
        }

        public async Task<List<T>> QuerySql<T>(string sql, [CallerMemberName] string caller = "", bool bypassLock = false) where T : new()
        {
            _logger.Log(LogEntry.Debug(this, LogData.Create("Querying Sql ", sql)));

            return await PerformDbFunctionInner(_connectionFactory.CreateAsyncConnection,
                                                   async c => await c.QueryAsync<T>(sql),
                                                    caller.AppendCallerMemberName("QuerySql"), bypassLock);
        }

        /// <summary>
        /// Shared by PerformDbFunction, ExecuteSql and QuerySql. PerformDbAction repeats the same
        /// wait, open, close and release steps for work that returns no result.
        /// </summary>
        private async Task<T> PerformDbFunctionInner<T>(Func<SQLiteAsyncConnection> connectionFactory, Func<SQLiteAsyncConnection, Task<T>> function, string caller, bool bypassLock )
        {
            SQLiteAsyncConnection connection = null;

            try
            {
                await SemaphoreWait(bypassLock, caller.AppendCallerMemberName("PerformDbFunctionInner"));

                connection = connectionFactory();

                return await function(connection);
            }
            catch (Exception e)
            {
                Log(e, "PerformDbFunctionInner", caller.AppendCallerMemberName("PerformDbFunctionInner"));
                throw;
            }
            finally
            {
                if (connection != null)
                {
                    await connection.CloseAsync();
                }
                SemaphoreRelease(bypassLock, caller.AppendCallerMemberName("PerformDbFunctionInner"));
            }
        }

        private void Log(Exception e, string method, string caller)
        {
            _logger.Log(LogEntry.Error(this, LogData.Create(e, method + " failed. Called from '" + caller + "'")));
        }
        /// <summary>
        /// With bypassLock set nothing is released, which matches SemaphoreWait, where no wait
        /// happened, so the count stays balanced.
        /// </summary>
        private void SemaphoreRelease(bool bypassLock, [CallerMemberName] string caller = "")
        {
            if (!bypassLock)
            {
                _logger.Log(LogEntry.Debug("SemaphoreRelease", LogData.Create("Releasing Semaphore", caller.AppendCallerMemberName("SemaphoreRelease"))));

                _semaphoreSlim.Release();
            }
            else
            {
                _logger.Log(LogEntry.Debug("SemaphoreRelease", LogData.Create("BypassedSemaphoreRelease", caller.AppendCallerMemberName("SemaphoreRelease"))));
            }
        }

        private async Task SemaphoreWait(bool bypassLock,[CallerMemberName] string caller = "")
        {
            if (!bypassLock)
            {
                
                _logger.Log(LogEntry.Debug("SemaphoreWait", LogData.Create("Waiting on Semaphore", caller.AppendCallerMemberName("SemaphoreWait"))));

                await _semaphoreSlim.WaitAsync();
            }
            else
            {
                _logger.Log(LogEntry.Debug("SemaphoreWait", LogData.Create("BypassedSemaphoreWait", caller.AppendCallerMemberName("SemaphoreWait"))));
            }
        }

    }
}
