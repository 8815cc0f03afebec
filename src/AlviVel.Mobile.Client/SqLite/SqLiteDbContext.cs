/*
 * Gives out a shared SQLite executor only once the database file has been migrated to Ready, and
 * deletes that file while resetting its state. Create builds one SqLiteExecution and passes it to
 * both the migrator and the context, so their calls share one semaphore. That semaphore is opened
 * by the Ready state-change event. GetDbExecution reads the state from the shared
 * DatabaseStateMachine and runs the migrator first when the state is not Ready. Delete sets the
 * state back to NotInitialised, so the next GetDbExecution migrates again.
 */
using AlviVel.Common.Logging;
using AlviVel.Mobile.Client.Resiliency;
using SQLite;
using System;

namespace AlviVel.Mobile.Client.SqLite
{
    public class SqLiteDbContext: ISqLiteDbContext
    {
        private readonly IDatabaseMigrator _databaseMigrator;
        private readonly ILogger _logger;
        private readonly IDatabaseStateMachine _stateMachine;
        private readonly IDbExecution<SQLiteAsyncConnection> _dbExecution;

        public static SqLiteDbContext Create(
            ISqLiteConnectionFactory connectionFactory,
            ILogger logger)
        {

            // This is the same singleton that SqLiteExecution's short constructor uses, so the
            // migrator, the executor and the context all see the same states.
            var stateMachine = DatabaseStateMachine.Instance;

            var execution = new SqLiteExecution(connectionFactory, logger);
             
            // Migration scripts are read from embedded resources in the named assembly, filtered
            // by the given folder name.
            var migrator = new SqLiteDbMigrator("AlviVel.Mobile.Client", "AlviVel.Mobile.Client.Migrations", 
                connectionFactory, logger, stateMachine, execution);
              
             
             
             
            var sqLiteDbContext = new SqLiteDbContext(
                connectionFactory,
                migrator,
                logger,
                stateMachine, execution);

           

            return sqLiteDbContext;
        }

        internal SqLiteDbContext(
            ISqLiteConnectionFactory connectionFactory, 
            IDatabaseMigrator databaseMigrator, 
            ILogger logger,
            IDatabaseStateMachine stateMachine, IDbExecution<SQLiteAsyncConnection> getDbExecution)
        {
            ConnectionFactory = connectionFactory;
            _logger = logger;
            _databaseMigrator = databaseMigrator;
            _stateMachine = stateMachine;
            _dbExecution = getDbExecution;
        }

        public async System.Threading.Tasks.Task<IDbExecution<SQLiteAsyncConnection>> GetDbExecution()
        {

            if (_stateMachine.GetState(ConnectionFactory) != DatabaseState.Ready)
            {
                _logger.Log(LogEntry.Debug(this,LogData.Create("Database is not ready",ConnectionFactory)));
                // Migrate returns early if another caller has already moved the state past
                // NotInitialised. It rethrows on failure, so a failed migration surfaces to the
                // caller of GetDbExecution.
                await _databaseMigrator.Migrate();
            }

             return _dbExecution; 
        }

        private ISqLiteConnectionFactory ConnectionFactory { get; }

        public void Delete(IResilientFileOperations operations)
        {
            bool fallbackCalled = false;
            // The fallback runs only when deletion fails. The flag check below relies on the
            // fallback having run before Delete returns.
            operations.Delete(ConnectionFactory.DbFilePath, () =>
            {
                fallbackCalled = true;
                _logger.Log(LogEntry.Warn(this, LogData.Create("Failed to delete SqLiteDb", this)));
            }); 


            // The state is reset only when the delete succeeded, so a file still on disk keeps its
            // current state.
            if(!fallbackCalled)
                _stateMachine.ChangeState(ConnectionFactory, DatabaseState.NotInitialised);
        }
    }
}
