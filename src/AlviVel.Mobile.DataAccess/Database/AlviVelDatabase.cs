/*
 * Opens the app's SQLite database once, builds every repository over one shared async connection,
 * creates or updates the tables, and then runs schema migrations chosen by the schema version
 * stored in application state. Init must run before any repository property is used, because the
 * properties stay null until it has run. Inside Init the order matters: repositories are built
 * first, because table creation calls MonitorRepository, and migrations run last so they see the
 * created tables. Clear drops the data tables and resets the initialised flag, so the next Init
 * recreates the tables and rebuilds the repositories.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.DataAccess.Database.ActivityBlock;
using AlviVel.Mobile.DataAccess.Database.Dog;
using AlviVel.Mobile.DataAccess.Database.DogBreed;
using AlviVel.Mobile.DataAccess.Database.Monitor;
using AlviVel.Mobile.DataAccess.Database.Upgrade;
using AlviVel.Mobile.DataAccess.Database.User;
using AlviVel.Mobile.DataAccess.Database.UserTraceEvent;
using AlviVel.Mobile.DataAccess.EncapsulatedDatabase.Models;
using AlviVel.Mobile.DataAccess.EncapsulatedDatabase.Repositories;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Services.Database.Migrations;
using AlviVel.Mobile.State;
using AlviVel.Mobile.Utilities.Exceptions;
using SQLite;

namespace AlviVel.Mobile.DataAccess.Database
{
    using AlviVelException = AlviVel.Mobile.Utilities.Exceptions.AlviVelException;
    public class AlviVelDatabase : IAlviVelDatabase
    {
        // HOW TO USE THE SCHEMA FOR DB UPGRADES:
        //
        //      When incrementing schema version, perform your schema v(X+1) changes in method 'VerifySchema()',
        //      by adding: "if (SchemaVersion < [YOUR_NEW_VERSION_NUMBER])".

        private const int CurrentSchemaVersion = 4;
        /// <summary>
        /// Static, so overlapping Init calls on any instance are guarded; a caller that loses the
        /// exchange waits until the running Init has finished.
        /// </summary>
        private static int _lock;
        /// <summary>
        /// Per instance, unlike _lock: a second AlviVelDatabase shares the guard but still runs its
        /// own Init once.
        /// </summary>
        private bool _hasInitialised;

        private readonly ILogger _logger;
        private readonly ISQLiteProvider _provider;
        private readonly IApplicationState _state;
        private readonly ITimeNow _timeNow;
        private readonly IMap _mapper;
        /// <summary>
        /// Null until Init sets it; every repository built in SetUpRepositories holds this same
        /// connection.
        /// </summary>
        private SQLiteAsyncConnection _connection;

        public AlviVelDatabase(ILogger logger, ISQLiteProvider provider, IApplicationState state, ITimeNow timeNow, IMap mapper = null)
        {
            _provider = provider;
            _logger = logger;
            _state = state;
            _timeNow = timeNow;
            // Given by the app's container (its IMap is registered); StepBlockRepository maps with it.
            _mapper = mapper;
        }

        /// <summary>
        /// These stay null until Init runs SetUpRepositories, and each later Init after a Clear
        /// replaces them with new instances.
        /// </summary>
        public IDogBreedRepository DogBreedRepository { get; set; }
        public IUserRepository UserRepository { get; set; }
        public IDogRepository DogRepository { get; set; }
        public IMonitorRepository MonitorRepository { get; set; }
        public IActivityBlockRepository ActivityBlockRepository { get; set; }
        public IUserTraceEventRepository UserTraceEventRepository { get; set; }
        public IUpgradeRepository UpgradeRepository { get; set; }
        public IStepBlockRepository StepBlockRepository { get; set; }

        public async Task Init()
        {
            while (Interlocked.Exchange(ref _lock, 1) != 0) await Task.Yield();
            {
                try
                {
                    // A caller that spun while another Init ran reaches this check and returns
                    // without reopening the database.
                    if (_hasInitialised)
                        return;

                    _connection = _provider.Database();
                    
                    SetUpRepositories();

                    await CreateOrUpdateTables();

                    await VerifySchema();

                    _hasInitialised = true;
                }
                catch (Exception error)
                {
                    // Resetting the flag lets a later Init retry the whole sequence; the caller
                    // gets the wrapped exception with the original error as its inner exception.
                    _hasInitialised = false;
                    var msg = "Error creating tables or updating database table schemas in AlviVel database";
                    _logger.Log(LogEntry.Error(this, LogData.Create(error, msg)));
                    throw new AlviVelDatabaseException(msg, AlviVelException.ExternalCode.InitialisingDatabaseTables, error);
                }
                finally
                {
                    // Runs on the early return and on failure too; if the flag were not released
                    // here, every later Init would spin on it forever.
                    Interlocked.Exchange(ref _lock, 0);
                }
            }
        }

        public async Task Clear()
        {
            // The drops run in one transaction, so a failure partway leaves all the tables in
            // place; this needs Init to have set _connection first.
            await _connection.RunInTransactionAsync(connection =>
            {
                connection.DropTable<Models.Dog>();
                connection.DropTable<Models.DogBreed>();
                connection.DropTable<Models.Monitor>();
                connection.DropTable<Models.ActivityBlock>();
                connection.DropTable<Models.User>();
                connection.DropTable<Models.UserTraceEvent>();
                connection.DropTable<StepBlockModel>();
            });

            // The next Init then recreates the dropped tables and builds fresh repositories.
            _hasInitialised = false;
        }

        private void SetUpRepositories()
        {
            DogBreedRepository = new DogBreedRepository(_logger, _connection);
            UserRepository = new UserRepository(_logger, _timeNow, _connection);
            MonitorRepository = new MonitorRepository(_logger, _connection, _timeNow);
            // Takes the breed and monitor repositories as constructor arguments, so those two must
            // be built before this line.
            DogRepository = new DogRepository(_logger, _timeNow, DogBreedRepository, MonitorRepository, _connection);
            UserTraceEventRepository = new UserTraceEventRepository(_logger, _connection);
            UpgradeRepository = new UpgradeRepository(_connection);
            ActivityBlockRepository = new ActivityBlockRepository(_connection);
            // Receives _mapper as given to the constructor, which is null when no IMap was passed.
            StepBlockRepository = new StepBlockRepository(_connection, _mapper);
        }

        private async Task CreateOrUpdateTables()
        {
            await Task.Delay(100);

            // Create or update normal tables
            await _connection.CreateTablesAsync<Models.Dog, Models.User, Models.DogBreed>(CreateFlags.None);
            // sqlite-net creates any missing table and adds columns for properties the existing
            // table lacks; it does not drop columns.
            await _connection.CreateTablesAsync<Models.UserTraceEvent, Models.Upgrade>(CreateFlags.None);
            await _connection.CreateTablesAsync<Models.ActivityBlock, StepBlockModel>(CreateFlags.None);

            // This only fails if SetUpRepositories has not run before this method.
            if (MonitorRepository == null)
                throw new AlviVelDatabaseException("MonitorRepository is null", AlviVelException.ExternalCode.NullMonitorRepository);
            
            await MonitorRepository.CreateTableIfNotExist();
        }

        private async Task VerifySchema()
        {
            // When the stored version already equals 4, no migration runs at all.
            if (_state.SchemaVersion != CurrentSchemaVersion)
            {
                // Versions 0 and 1 get the stride-length migration; for example, version 3 skips
                // it.
                if (_state.SchemaVersion < 2)
                {
                    await SetInitialDefaultStrideLengthM.PerformMigration(_connection, this, _logger);
                }

                // Version 0 gets only the stride-length migration and is then set straight to 4.
                // Versions 1 to 3 also run the two later migrations, which receive the target
                // version and the state.
                if (_state.SchemaVersion != 0)
                {
                    await AddServerTimestampStepBlock.PerformMigration(_connection, this, _logger, CurrentSchemaVersion, _state);
                    await AddBatteryVoltageAndVersions.PerformMigration(_connection, this, _logger, CurrentSchemaVersion, _state);
                }
                else
                {
                    _state.SchemaVersion = CurrentSchemaVersion;
                }
            }
        }
    }
}
