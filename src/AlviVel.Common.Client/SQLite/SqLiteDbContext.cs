/*
 * Hands out the execution object for one SQLite database, running migrations first whenever the
 * shared state machine does not report Ready for that file. Create wires together the singleton
 * state machine, one SqLiteExecution and a migrator that reads scripts from this assembly's
 * Migrations resources, all over the same connection factory. As a result, the state the migrator
 * writes is the state GetDbExecution reads. Delete removes the database file and, only if no
 * fallback ran, resets the state to NotInitialised so the next GetDbExecution migrates again.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Client.Resiliency;
using AlviVel.Common.Logging;
using SQLite;

namespace AlviVel.Common.Client.SQLite;

public class SqLiteDbContext : ISqLiteDbContext
{
    #region Data members
    private readonly IDatabaseMigrator _databaseMigrator;
    private readonly ILogger _logger;
    private readonly IDatabaseStateMachine _stateMachine;
    private readonly IDbExecution<SQLiteAsyncConnection> _dbExecution;
    #endregion Data members

    #region Constructor(s)
    /// <summary>
    /// The migrator and the context receive the same SqLiteExecution instance, so the migrations
    /// and later callers run through one execution object.
    /// </summary>
    public static SqLiteDbContext Create(ISqLiteConnectionFactory connectionFactory, ILogger logger)
    {
        if (connectionFactory is null)
        {
            throw new ArgumentNullException(nameof(connectionFactory), "[NullGuard] connectionFactory is null.");
        }
        if (logger is null)
        {
            throw new ArgumentNullException(nameof(logger), "[NullGuard] logger is null.");
        }
        var stateMachine = DatabaseStateMachine.Instance;
        var dbExecution = new SqLiteExecution(connectionFactory, logger);
        var migrator = new SqLiteDbMigrator(
            "AlviVel.Common.Client",
            "AlviVel.Common.Client.Migrations",
            connectionFactory,
            logger,
            stateMachine,
            dbExecution);

        return new SqLiteDbContext(connectionFactory, migrator, logger, stateMachine, dbExecution) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Client.SQLite.SqLiteDbContext AlviVel.Common.Client.SQLite.SqLiteDbContext::Create(AlviVel.Common.Client.SQLite.ISqLiteConnectionFactory,AlviVel.Common.Logging.ILogger)' is null.");
    }

    /// <summary>
    /// Stores its collaborators without null checks; Create validates its own two inputs before
    /// reaching this constructor.
    /// </summary>
    internal SqLiteDbContext(
        ISqLiteConnectionFactory connectionFactory,
        IDatabaseMigrator databaseMigrator,
        ILogger logger,
        IDatabaseStateMachine stateMachine,
        IDbExecution<SQLiteAsyncConnection> getDbExecution)
    {
        ConnectionFactory = connectionFactory;
        _logger = logger;
        _databaseMigrator = databaseMigrator;
        _stateMachine = stateMachine;
        _dbExecution = getDbExecution;
    }
    #endregion Constructor(s)

    #region Properties
    private ISqLiteConnectionFactory ConnectionFactory { get; }
    #endregion Properties

    #region Methods
    /// <summary>
    /// Checked on every call. Any state other than Ready sends this call into Migrate, including a
    /// state set by another caller. Migrate's semaphore makes the call wait for a running
    /// migration, and its exceptions propagate from here.
    /// </summary>
    public async Task<IDbExecution<SQLiteAsyncConnection>> GetDbExecution()
    {
        // not super efficient to get this for each call
        if (_stateMachine.GetState(ConnectionFactory) != DatabaseState.Ready)
        {
            _logger.Log(LogEntry.Debug(this, LogData.Create("Database is not ready", ConnectionFactory)));
            await _databaseMigrator.Migrate();
        }
        return _dbExecution ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<AlviVel.Common.Client.SQLite.IDbExecution`1<SQLite.SQLiteAsyncConnection>> AlviVel.Common.Client.SQLite.SqLiteDbContext::GetDbExecution()' is null.");
    }

    public void Delete(IResilientFileOperations operations)
    {
        if (operations is null)
        {
            throw new ArgumentNullException(nameof(operations), "[NullGuard] operations is null.");
        }
        // Captured by the fallback lambda; it becomes true only if operations.Delete invokes that
        // fallback.
        var fallbackCalled = false;
        operations.Delete(ConnectionFactory.DbFilePath,
#pragma warning disable IDE0034
            () =>
            {
                fallbackCalled = true;
                _logger.Log(LogEntry.Warn(this, LogData.Create("Failed to delete SqLiteDb", this)));
            });
#pragma warning restore IDE0034
        // A delete that triggers the fallback leaves the recorded state (for example, Ready)
        // unchanged.
        if (!fallbackCalled)
        {
            _stateMachine.ChangeState(ConnectionFactory, DatabaseState.NotInitialised);
        }
    }
    #endregion Methods
}
