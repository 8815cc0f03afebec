/*
 * Owns the app's SQLite connection and the repositories built on it. Init takes a process-wide
 * flag, fetches the connection from the provider, builds every repository over that connection,
 * creates any missing tables and then runs schema migrations, in that order. It marks the instance
 * ready only when all of these steps succeed. Repository properties are null until Init has run,
 * and they are replaced on each re-initialisation. Clear drops tables and resets the ready flag,
 * so the next Init rebuilds everything.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.Database.Repositories;
using AlviVel.Mobile.Helpers;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Services.Database.ActivityBlock;
using AlviVel.Mobile.Services.Database.ActivityDay;
using AlviVel.Mobile.Services.Database.ActivityMonth;
using AlviVel.Mobile.Services.Database.DataPoint;
using AlviVel.Mobile.Services.Database.DogBreed;
using AlviVel.Mobile.Services.Database.Migrations;
using AlviVel.Mobile.Services.Database.Monitor;
using AlviVel.Mobile.Services.Database.StepPoint;
using AlviVel.Mobile.Services.Database.UserTraceEvent;
using AlviVel.Mobile.Services.Database.User;
using AlviVel.Mobile.Services.Database.Dog;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Services.TimeZoneProvider;
using AlviVel.Mobile.Services.Database.Upgrade;
using SQLite;

namespace AlviVel.Mobile.Services.Database
{
    /// <summary>
    /// Consumers reach tables through the repository properties, which are assigned in
    /// SetUpRepositories and all share _connection.
    /// </summary>
    public class AlviVelDatabase : IAlviVelDatabase
    {
        public IDogBreedRepository DogBreedRepository { get; set; }
        public IUserRepository UserRepository { get; set; }
        public IDogRepository DogRepository { get; set; }
        public IMonitorRepository MonitorRepository { get; set; }
        public IDataPointRepository DataPointRepository { get; set; }
        public IStepPointRepository StepPointRepository { get; set; }
        public IActivityMonthRepository ActivityMonthRepository { get; set; }
        public IActivityDayRepository ActivityDayRepository { get; set; }
        public IActivityBlockRepository ActivityBlockRepository { get; set; }
        public IUserTraceEventRepository UserTraceEventRepository { get; set; }
        public IUpgradeRepository UpgradeRepository { get; set; }

        public IStepBlockRepository StepBlockRepository { get; set; }

        /// <summary>
        /// The version the migrations bring the stored schema up to; VerifySchema compares
        /// IApplicationState.SchemaVersion against it.
        /// </summary>
        private const int CurrentSchemaVersion = 3;
        private readonly IActivityDataHelper _activityDataHelper;
        private readonly ITimeZoneProvider _timeZoneProvider;
        private readonly IMap _mapper;
        /// <summary>
        /// Static, so only one Init runs at a time across instances. A concurrent caller waits until
        /// the running Init has finished.
        /// </summary>
        private static int _lock;
        /// <summary>
        /// Per-instance ready flag, set inside Init while _lock is held and reset by Clear.
        /// </summary>
        private bool _hasInitialised;
        private readonly ILogger _logger;
        private readonly IMessenger _messenger;
        private readonly ISQLiteProvider _provider;
        private readonly IApplicationState _state;
        private readonly ITimeNow _timeNow;
        /// <summary>
        /// Null until Init runs; Clear and every repository depend on it being set.
        /// </summary>
        private SQLiteAsyncConnection _connection;

        public AlviVelDatabase(
            ILogger logger,
            ISQLiteProvider provider,
            IApplicationState state,
            IActivityDataHelper activityDataHelper,
            ITimeNow timeNow,
            ITimeZoneProvider timeZoneProvider,
            IMap mapper)
        {
            _provider = provider;
            _logger = logger;
            _state = state;
            _activityDataHelper = activityDataHelper;
            _timeNow = timeNow;
            _timeZoneProvider = timeZoneProvider;
            _mapper = mapper;
        }

        public async Task Init()
        {
            // A caller that loses the race waits for the running Init to finish before
            // checking whether the repositories are ready.
            while (Interlocked.Exchange(ref _lock, 1) != 0) await Task.Yield();

            try
            {
                // Once an earlier call has succeeded, later calls return here, so Init can be
                // called repeatedly; the finally block still releases the lock.
                if (_hasInitialised) return;

                // Must be assigned before SetUpRepositories, because each repository captures the
                // connection at construction and BaseRepository throws when it is null.
                _connection = _provider.Database();

                SetUpRepositories();
                // CreateOrUpdateTables uses the repositories built above to create the activity
                // and step-block tables, so the order of these three calls matters.
                await CreateOrUpdateTables();
                await VerifySchema();

                // Reached only when connection, repositories, tables and migrations have all
                // succeeded.
                _hasInitialised = true;
            }
            catch (Exception e)
            {
                // Any failure leaves the instance not ready, so a later Init retries the whole
                // sequence; the original exception is kept as the inner exception under the
                // InitDatabaseFailure code.
                _hasInitialised = false;
                var message = "Error creating tables or updating database table schemas in AlviVel database";
                _logger.Log(LogEntry.Error(this, LogData.Create(e, message)));
                throw new AlviVelDatabaseException(message,AlviVelException.ExternalCode.InitDatabaseFailure,e);
            }
            finally
            {
                // Released in finally so a failed Init does not leave later callers looping
                // forever.
                Interlocked.Exchange(ref _lock, 0);
            }
        }

        /// <summary>
        /// Requires a prior Init, since it uses _connection; all drops run in one transaction, so
        /// either every listed table is dropped or none is.
        /// </summary>
        public async Task Clear()
        {
            await _connection.RunInTransactionAsync(connection =>
            {
                connection.DropTable<AlviVel.Mobile.Models.Dog>();
                connection.DropTable<AlviVel.Mobile.Models.DogBreed>();
                connection.DropTable<AlviVel.Mobile.Models.Monitor>();
                connection.DropTable<AlviVel.Mobile.Models.ActivityBlock>();
                connection.DropTable<AlviVel.Mobile.Models.ActivityDay>();
                connection.DropTable<AlviVel.Mobile.Models.ActivityMonth>();
                connection.DropTable<AlviVel.Mobile.Models.User>();
                connection.DropTable<AlviVel.Mobile.Models.UserTraceEvent>();
                connection.DropTable<AlviVel.Mobile.Database.Models.StepBlockModel>();
            });

            // Marks the instance not ready so the next Init recreates the dropped tables and
            // builds fresh repositories.
            _hasInitialised = false;
        }

        /// <summary>
        /// Each repository gets the same connection, but the argument order differs per
        /// constructor, so check each signature when adding one.
        /// </summary>
        private void SetUpRepositories()
        {
            DogBreedRepository = new DogBreedRepository(_logger, _connection);
            UserRepository = new UserRepository(_logger, _timeNow, _connection);
            DogRepository = new DogRepository(_logger, _timeNow, _connection);
            MonitorRepository = new MonitorRepository(_logger, _connection, _timeNow);
            DataPointRepository = new DataPointRepository(_logger, _connection);
            StepPointRepository = new StepPointRepository(_logger, _connection);
            ActivityBlockRepository = new ActivityBlockRepository(_logger, _activityDataHelper, _timeZoneProvider, _connection);
            ActivityDayRepository = new ActivityDayRepository(_logger, _connection);
            ActivityMonthRepository = new ActivityMonthRepository(_logger, _connection);
            UserTraceEventRepository = new UserTraceEventRepository(_logger, _connection);
            UpgradeRepository = new UpgradeRepository(_connection);
            StepBlockRepository = new AlviVel.Mobile.Database.Repositories.StepBlockRepository(_logger, _timeZoneProvider,_timeNow, _connection, _mapper);
        }

        private async Task CreateOrUpdateTables()
        {
            await Task.Delay(100);

            // important that these are done with the CreateFlags:0 so that there are no constraint creation
            await _connection.CreateTablesAsync<AlviVel.Mobile.Models.Dog, AlviVel.Mobile.Models.User, AlviVel.Mobile.Models.Monitor, AlviVel.Mobile.Models.DogBreed>(CreateFlags.None);
            // These tables are created straight from their models; the four below are created
            // through their repositories instead.
            await _connection.CreateTablesAsync<AlviVel.Mobile.Models.DataPoint, AlviVel.Mobile.Models.StepPoint, AlviVel.Mobile.Models.UserTraceEvent, AlviVel.Mobile.Models.Upgrade>(CreateFlags.None);

            // Each check guards against this running before SetUpRepositories and throws with its
            // own external code.
            if (ActivityBlockRepository == null)
                throw new AlviVelDatabaseException("ActivityBlockRepository is null", AlviVelException.ExternalCode.DatabaseActivityBlockRepoNull);
            await ActivityBlockRepository.CreateTableIfNotExist();

            if (ActivityDayRepository == null)
                throw new AlviVelDatabaseException("ActivityDayRepository is null", AlviVelException.ExternalCode.DatabaseActivityDayRepoNull);
            await ActivityDayRepository.CreateTableIfNotExist();

            if (ActivityMonthRepository == null)
                throw new AlviVelDatabaseException("ActivityMonthRepository is null", AlviVelException.ExternalCode.DatabaseActivityMonthRepoNull);
            await ActivityMonthRepository.CreateTableIfNotExist();

            if (StepBlockRepository == null)
                throw new AlviVelDatabaseException("StepBlockRepository is null", AlviVelException.ExternalCode.DatabaseStepBlockRepoNull);
            await StepBlockRepository.CreateTableIfNotExist();
        }

        private async Task VerifySchema()
        {
            // Nothing runs when the stored version already equals CurrentSchemaVersion.
            if (_state.SchemaVersion != CurrentSchemaVersion)
            {
                _logger.Log(LogEntry.Info(this, "DB Schema version different, upgrading.."));

                // Example: a stored version of 1 runs both migrations, while 2 runs only the
                // step-block migration.
                if (_state.SchemaVersion < 2)
                {
                    await SetInitialDefaultStrideLengthM.PerformMigration(_connection, this, _logger);
                }

                // Runs whenever the versions differ and receives the target version and the
                // application state.
                await AddServerTimestampStepBlock.PerformMigration(_connection, this, _logger, CurrentSchemaVersion, _state);

                _logger.Log(LogEntry.Info(this, "DB Schema migrations complete"));
            }
        }

        /// <summary>
        /// Returns true when sqlite_master lists a table named after the type T; ExecuteScalarAsync
        /// yields null when no row matches.
        /// </summary>
        public async Task<bool> TableExists<T>(SQLiteAsyncConnection connection, string tableName)
        {
            var result = await connection.ExecuteScalarAsync<string>("SELECT name FROM sqlite_master WHERE type='table' AND name=?", typeof(T).Name);
            return result != null;
        }


    }
}
