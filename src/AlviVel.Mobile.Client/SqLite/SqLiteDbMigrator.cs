/*
 * Brings a SQLite file up to the schema version given by numbered embedded .sql scripts, one
 * migration at a time in the process. Migrate holds a static semaphore and skips the work if the
 * state is already past NotInitialised; otherwise it sets Migrating. It then compares the highest
 * script number with the file's user version and runs each missing script in order, storing that
 * script's number as the new user version. Its database calls pass bypassLock, because the shared
 * executor's semaphore stays closed until the state becomes Ready. Any failure resets the state to
 * NotInitialised and rethrows, so a later call retries.
 */
using AlviVel.Common.Extensions;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.EmbeddedResourceHelpers;
using SQLite;
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Client.SqLite
{
    public class SqLiteDbMigrator : IDatabaseMigrator
    {
        /// <summary>
        /// This semaphore is static, so it serialises migrations across every migrator instance in
        /// the process, even ones for different files.
        /// </summary>
        private static readonly SemaphoreSlim SemaphoreSlim = new SemaphoreSlim(1, 1);

        private readonly string _migrationFolderName;
        private readonly ISqLiteConnectionFactory _connectionFactory;
        private readonly ILogger _logger;
        private readonly IDatabaseStateMachine _stateMachine;
        private readonly IDbExecution<SQLiteAsyncConnection> _dbExecution;

        private readonly Assembly _migrationAssembly;


        public SqLiteDbMigrator(
            string migrationAssemblyName,
            string migrationFolderName,
            ISqLiteConnectionFactory connectionFactory,
            ILogger logger,
            IDatabaseStateMachine stateMachine,
            IDbExecution<SQLiteAsyncConnection> dbExecution
            )
        {
            _migrationFolderName = migrationFolderName;
            _connectionFactory = connectionFactory;
            _logger = logger;
            _stateMachine = stateMachine;
            _dbExecution = dbExecution; 
            // Assembly.Load throws if the name cannot be resolved, so a bad assembly name fails at
            // construction rather than at Migrate.
            _migrationAssembly = Assembly.Load(migrationAssemblyName); 
        }

        // Safe when called after initialisation
        public async Task Migrate()
        {
            try
            {

                await SemaphoreSlim.WaitAsync();

                // States ordered after NotInitialised count as already initialised. A caller that
                // waited behind a successful run therefore returns here instead of migrating
                // again.
                if (_stateMachine.GetState(_connectionFactory) > DatabaseState.NotInitialised)
                {
                    _logger.Log(LogEntry.Debug(this,
                        LogData.Create("Database has been initialised", _connectionFactory)));
                    return;
                }

                _stateMachine.ChangeState(_connectionFactory, DatabaseState.Migrating);
                _logger.Log(LogEntry.Debug(this, LogData.Create("Database migrating started.")));
                var schemaVersion = GetSchemaVersion();
                var userVersion = await QueryUserVersion();
                // The table count is only logged; the decision below uses only the two version
                // numbers.
                var tableCount = await QueryTableCount();
                
                var logData = LogData.Create(
                    $"Database info. Schema: {schemaVersion} UserVersion: {userVersion} TableCount: {tableCount}");

                _logger.Log(LogEntry.Debug(this, logData));

                // For example, schema 5 with user version 2 runs scripts 3, 4 and 5, and a new
                // file, whose user version SQLite starts at 0, runs every script from 1.
                if (schemaVersion > userVersion)
                {
                    //No tables also means empty db, so run constructor migration
                    await RunMigrations(userVersion + 1, schemaVersion);
                }
                else if (schemaVersion < userVersion)
                {
                    //Late Exception Throw Prevents Malformed DB from being opened
                    throw new Exception($"Database Version ({userVersion}) Higher than schema version ({schemaVersion})");
                }
                // Reached when the versions are equal or after all scripts succeed. This change to
                // Ready is what opens the executor's semaphore for ordinary callers.
                _stateMachine.ChangeState(_connectionFactory, DatabaseState.Ready);
            }
            catch (Exception e)
            {
                // Resetting the state lets the next Migrate start again from the stored user
                // version, so scripts already recorded are not rerun.
                _stateMachine.ChangeState(_connectionFactory, DatabaseState.NotInitialised);
                _logger.Log(LogEntry.Error(this 
                    , LogData.Create("Database migration failed.",e)));
                throw;
            }
            finally
            {
                SemaphoreSlim.Release();
            }
        }

        private async Task RunMigrations(int startIndex, int endIndex)
        {
            for (var i = startIndex; i <= endIndex; i++)
            {
                // Scripts are looked up by folder and file name; for i = 3 that is 3.sql.
                var sql = ResourceReader.ReadResource(_migrationAssembly, _migrationFolderName, $"{i}.sql");

                await _dbExecution.ExecuteSql(sql, bypassLock: true);
                // The version is set right after each script, so the stored version always names
                // the last script whose run and version update both completed.
                await _dbExecution.PerformDbAction(SqLiteFunctions.SetUserVersion(i), bypassLock: true);
            }
        }

        private int GetSchemaVersion()
        {

            var allResourceNames = ResourceReader.GetAllResourceNames(_migrationAssembly);
          
            var migrationFileNames = allResourceNames
                .Where(s => s.Contains(_migrationFolderName))
                .Where(r => r.EndsWith(".sql"))
                .ToList();

                if (!migrationFileNames.Any())
                throw new Exception("No migrations found");

              
            // Takes the second-to-last dot segment as the number, so a name ending in
            // Migrations.7.sql yields 7. A segment that is not numeric makes int.Parse throw.
            var versions = migrationFileNames.Select(r => r.Split('.')
                                                         .Reverse()
                                                         .Skip(1)
                                                         .Take(1).First())
                                                         .Select(int.Parse)
                                                         .ToList();

            var highestVersion = versions.OrderBy(i => i).Last();

            // The count must equal the highest number, so four scripts must top out at 4: 1, 2, 3,
            // 4 passes, while 1, 2, 4 has count 3 against a highest of 4 and throws.
            if (versions.Count != highestVersion)
                throw new Exception("Migrations not sequential");

            _logger.Log(LogEntry.Debug(this, LogData.Create($"Schema version {highestVersion}")));

            return highestVersion; 
        }

        internal async Task<int> QueryTableCount()
        {
            // The lock is bypassed because this runs during Migrating, while the executor's
            // semaphore is still closed.
            var allTables = await _dbExecution.PerformDbFunction(SqLiteFunctions.GetAllTableNames, bypassLock: true);
             
            _logger.Log(LogEntry.Debug(this, LogData.Create("Table name query result: ", allTables)));

            return allTables.Count;
        }

        internal async Task<int> QueryUserVersion()
        {
            var version = await _dbExecution.PerformDbFunction(SqLiteFunctions.GetUserVersion, bypassLock: true);

            _logger.Log(LogEntry.Debug(this, LogData.Create("Database user version: ",version)));

            return version;
        }
    }
}
