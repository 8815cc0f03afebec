/*
 * Brings a SQLite database up to the highest numbered embedded .sql migration. The scripts are
 * resources in the named assembly whose names contain the folder name and end in N.sql. Migrate
 * runs under a process-wide semaphore and marks the file Migrating. It then applies each missing
 * script in ascending order, recording each script's number as the user version, and finally marks
 * the file Ready. Any failure resets the state to NotInitialised and rethrows, so the next caller
 * retries.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.EmbeddedResourceHelpers;

namespace AlviVel.Common.Client.SQLite;

public class SqLiteDbMigrator : IDatabaseMigrator
{
    #region Data members

    /// <summary>
    /// Static with a count of one, so migrations from every migrator instance run one at a time,
    /// even when they target different database files.
    /// </summary>
    private static readonly SemaphoreSlim SemaphoreSlim = new(1, 1);
    private readonly string _migrationFolderName;
    private readonly ISqLiteConnectionFactory _connectionFactory;
    private readonly ILogger _logger;
    private readonly IDatabaseStateMachine _stateMachine;
    private readonly IDbExecution<global::SQLite.SQLiteAsyncConnection> _dbExecution;
    private readonly Assembly _migrationAssembly;
    #endregion Data members

    #region Constructor(s)
    public SqLiteDbMigrator(
        string migrationAssemblyName,
        string migrationFolderName,
        ISqLiteConnectionFactory connectionFactory,
        ILogger logger,
        IDatabaseStateMachine stateMachine,
        IDbExecution<global::SQLite.SQLiteAsyncConnection> dbExecution)
    {

        if (migrationAssemblyName is null)
        {
            throw new ArgumentNullException(nameof(migrationAssemblyName), "[NullGuard] migrationAssemblyName is null.");
        }
        if (migrationFolderName is null)
        {
            throw new ArgumentNullException(nameof(migrationFolderName), "[NullGuard] migrationFolderName is null.");
        }
        if (connectionFactory is null)
        {
            throw new ArgumentNullException(nameof(connectionFactory), "[NullGuard] connectionFactory is null.");
        }
        if (logger is null)
        {
            throw new ArgumentNullException(nameof(logger), "[NullGuard] logger is null.");
        }
        if (stateMachine is null)
        {
            throw new ArgumentNullException(nameof(stateMachine), "[NullGuard] stateMachine is null.");
        }
        if (dbExecution is null)
        {
            throw new ArgumentNullException(nameof(dbExecution), "[NullGuard] dbExecution is null.");
        }
        _migrationFolderName = migrationFolderName;
        _connectionFactory = connectionFactory;
        _logger = logger;
        _stateMachine = stateMachine;
        _dbExecution = dbExecution;
        // Resolved once here; Assembly.Load throws during construction if no assembly of that name
        // can be loaded.
        _migrationAssembly = Assembly.Load(migrationAssemblyName);
    }
    #endregion Constructor(s)

    #region Methods
    public async Task Migrate()
    {
        try
        {
            await SemaphoreSlim.WaitAsync();
            // Another caller may have finished migrating while this one waited on the semaphore.
            // In that case its recorded state makes this call return without work, and the finally
            // block still releases the semaphore.
            if (_stateMachine.GetState(_connectionFactory) > DatabaseState.NotInitialised)
            {
                _logger.Log(LogEntry.Debug(this, LogData.Create("Database has been initialised", _connectionFactory)));
                //wait for migration to finish before subsequent calls
                return;
            }
            _stateMachine.ChangeState(_connectionFactory, DatabaseState.Migrating);
            _logger.Log(LogEntry.Debug(this, LogData.Create("Database migrating started.")));

            var schemaVersion = GetSchemaVersion();
            var userVersion = await QueryUserVersion();
            var tableCount = await QueryTableCount();
            var msg = $"Database info. Schema: {schemaVersion} UserVersion: {userVersion} TableCount: {tableCount}";
            var logData = LogData.Create(msg);
            _logger.Log(LogEntry.Debug(this, logData));
            // Example: with five scripts and user version 2, scripts 3, 4 and 5 run. Equal
            // versions run nothing and go straight to Ready. A database newer than the scripts
            // throws and ends in the catch below.
            if (schemaVersion > userVersion)
            {
                await RunMigrations(userVersion + 1, schemaVersion);
            }
            else if (schemaVersion < userVersion)
            {
                throw new Exception($"Database Version ({userVersion}) Higher than schema version ({schemaVersion})");
            }
            _stateMachine.ChangeState(_connectionFactory, DatabaseState.Ready);
        }
        catch (Exception ex)
        {
            // Scripts already applied keep their user version, so a retry starts after the last
            // script that succeeded.
            _stateMachine.ChangeState(_connectionFactory, DatabaseState.NotInitialised);
            _logger.Log(LogEntry.Error(this, LogData.Create("Database migration failed.", ex)));
            throw;
        }
        finally
        {
            SemaphoreSlim.Release();
        }
    }

    /// <summary>
    /// Both bounds are inclusive. The user version is raised to i only after script i runs, so a
    /// failure in script i leaves the database reporting i - 1.
    /// </summary>
    private async Task RunMigrations(int startIndex, int endIndex)
    {
        for (var i = startIndex; i <= endIndex; i++)
        {
            var sql = ResourceReader.ReadResource(_migrationAssembly, _migrationFolderName, $@"{i}.sql");
            await _dbExecution.ExecuteSql(sql);
            await _dbExecution.PerformDbAction(SqLiteFunctions.SetUserVersion(i));
        }
    }

    private int GetSchemaVersion()
    {
        var scripts = ResourceReader.GetAllResourceNames(_migrationAssembly)
            .Where(s => s.Contains(_migrationFolderName))
            .Where(r => r.EndsWith(".sql"))
            .ToList();
        if (!scripts.Any())
        {
            throw new Exception("No migrations found");
        }
        // Takes the segment before the extension: "AlviVel.Common.Client.Migrations.3.sql" yields
        // "3", while a name such as "Init.sql" yields "Init" and makes int.Parse throw.
        var schemaNumbers = scripts
            .Select(r => r.Split('.').Reverse().Skip(1).Take(1).First())
            .Select(int.Parse)
            .ToList();
        var maxVersionNumber = schemaNumbers.OrderBy(i => i).Last();
        // If numbering starts at 1 with no duplicates, the count equals the largest number only
        // when none is missing. For example, 1, 2, 4 gives a count of 3 against a maximum of 4, so
        // it throws.
        if (schemaNumbers.Count != maxVersionNumber)
        {
            throw new Exception("Migrations not sequential");
        }
        _logger.Log(LogEntry.Debug(this, LogData.Create($"Schema version {maxVersionNumber}")));
        return maxVersionNumber;
    }

    internal async Task<int> QueryTableCount()
    {
        // Migrate only logs this count; it does not affect which scripts run.
        var queryResult = await _dbExecution.PerformDbFunction(SqLiteFunctions.GetAllTableNames);
        _logger.Log(LogEntry.Debug(this, LogData.Create("Table name query result: ", queryResult)));
        return queryResult.Count;
    }

    internal async Task<int> QueryUserVersion()
    {
        var userVersion = await _dbExecution.PerformDbFunction(SqLiteFunctions.GetUserVersion);
        _logger.Log(LogEntry.Debug(this, LogData.Create("Database user version: ", userVersion)));
        return userVersion;
    }
    #endregion Methods
}
