/*
 * Exercises the mobile app's AlviVelDatabase on a real SQLite file in a temporary folder. Each
 * test opens database instances through OpenDatabase, which first closes every connection handed
 * out so far, so a later instance reads what earlier ones wrote to the file. In-memory settings
 * hold the schema version across instances, a canned clock fixes the stored timestamps, and a
 * logger keeps every error so each persistence test can end by asserting none was logged. The
 * xunit lifetime removes the folder after each test, and one test checks StepBlockModel equality
 * without touching the database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.Time;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.DataAccess.EncapsulatedDatabase.Models;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Settings;
using AlviVel.Mobile.State;
using SQLite;
using Xunit;
using LegacyWeightUnit = AlviVel.Common.Legacy.Enums.WeightUnit;

namespace AlviVel.Tests.Mobile
{
    public class DatabaseTests : IAsyncLifetime
    {
        /// <summary>
        /// Fixed clock value: CreatedAt and LastModified on stored rows are expected to equal it.
        /// </summary>
        private static readonly UtcTime Now = new UtcTime(2024, 3, 5, 9, 7, 3);

        /// <summary>
        /// xunit builds a new class instance for each test, so each test gets its own folder; the
        /// "N" format gives the Guid as 32 hex digits with no hyphens.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "alvivel-db-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Hands out a new connection on every call and remembers each one, so CloseAll can close
        /// them all.
        /// </summary>
        private readonly FileSqliteProvider _provider;
        /// <summary>
        /// Collects only Error-level and higher entries; the persistence tests assert it stays
        /// empty.
        /// </summary>
        private readonly RecordingLogger _logger = new RecordingLogger();
        // The app keeps the schema version in its settings, which outlive the database instance.
        private readonly IApplicationState _state = new ApplicationState(new MemorySettings());
        /// <summary>
        /// Starts at Now; UseMockedTime in the constructor is what lets the stored timestamps be
        /// compared with Now.
        /// </summary>
        private readonly CannedTimeNow _time = new CannedTimeNow(Now);

        public DatabaseTests()
        {
            Directory.CreateDirectory(_folder);
            _provider = new FileSqliteProvider(Path.Combine(_folder, "AlviVelPet.db3"));
            _time.UseMockedTime();
        }

        /// <summary>
        /// Nothing to prepare asynchronously; the constructor has already created the folder and
        /// the provider.
        /// </summary>
        public Task InitializeAsync() => Task.CompletedTask;

        public async Task DisposeAsync()
        {
            // Connections are closed before the recursive delete, so the database file is no
            // longer held open when its folder is removed.
            await _provider.CloseAll();
            Directory.Delete(_folder, true);
        }

        private async Task<AlviVelDatabase> OpenDatabase()
        {
            // Close what earlier instances opened, so the next one reads the file, not a pooled connection.
            await _provider.CloseAll();
            // Every instance shares the same _state, so a schema version written during one Init
            // is what the next Init sees.
            var database = new AlviVelDatabase(_logger, _provider, _state, _time);
            // Init must finish before any repository call; on an empty file it brings the schema
            // to version 4, as the tests assert.
            await database.Init();
            return database;
        }

        [Fact]
        public async Task DogWithBreedAndMonitorAndUserSurviveReopeningTheFile()
        {
            var database = await OpenDatabase();
            Assert.Equal(4, _state.SchemaVersion);

            // The breed and the monitor go into their own repositories before the dog that refers
            // to them; the reads below expect them back joined onto the dog.
            var breed = new DogBreed { Id = Guid.NewGuid(), Name = "Beagle", Family = "Hound", MinimumSizeCm = 33, MaximumSizeCm = 41, DefaultStrideLengthM = 0.42, Settings = new byte[] { 1, 2, 3 } };
            Assert.True(await database.DogBreedRepository.InsertOrUpdateBreeds(new List<DogBreed> { breed }));
            var epoch = new UtcTime(2023, 11, 20, 8, 0, 0);
            var monitor = new Monitor { Id = Guid.NewGuid(), IeeeAddress = "00:11:22:33:44:55", ConnectionKey = "0A0B0C0D0E0F", Epoch = epoch, ModelVersion = MonitorModelVersion.PP02, FirmwareVersion = "2.4.1", HardwareVersion = "C", BatteryVoltage = 2950 };
            await database.MonitorRepository.InsertOrUpdateMonitor(monitor);
            var dog = new Dog { Id = Guid.NewGuid(), Name = "Biscuit", DogBreed = breed, Monitor = monitor, IsFemale = true, BirthDate = new Date(2019, 5, 17), Weight = 12.5, WeightUnit = LegacyWeightUnit.Pound, IanaTimeZoneName = "Europe/London" };
            await database.DogRepository.InsertOrUpdateDog(dog);
            var terms = new UtcTime(2024, 1, 2, 3, 4, 5);
            var user = new User { Id = Guid.NewGuid(), FirstName = "Ada", LastName = "Lovelace", Email = "ada@example.com", TermsAgreed = true, TermsOfUseAgreedToAt = terms, Culture = "en-GB" };
            await database.UserRepository.InsertOrUpdateUser(user);

            // A second Init on the migrated file: no migration runs again (the stride default would be recomputed).
            var reopened = await OpenDatabase();
            // The version still reads 4 after the second Init on the same file.
            Assert.Equal(4, _state.SchemaVersion);

            var storedDog = await reopened.DogRepository.GetDogById(dog.Id);
            Assert.Equal("Biscuit", storedDog.Name);
            Assert.True(storedDog.IsFemale);
            Assert.Equal(12.5, storedDog.Weight);
            Assert.Equal(LegacyWeightUnit.Pound, storedDog.WeightUnit);
            Assert.Equal("Europe/London", storedDog.IanaTimeZoneName);
            Assert.Equal(new Date(2019, 5, 17), storedDog.BirthDate);
            // Dates the test never set come back as undefined rather than as a default date.
            Assert.True(storedDog.IdealWeightSetAtDate.IsUndefined);
            Assert.True(storedDog.BaselineWeightSetAtDate.IsUndefined);
            // Neither timestamp was set on the dog, so both come from the canned clock when it was
            // stored.
            Assert.Equal(Now, storedDog.CreatedAt);
            Assert.Equal(Now, storedDog.LastModified);
            Assert.Equal(breed.Id, storedDog.DogBreedId);
            Assert.Equal("Beagle", storedDog.DogBreed.Name);
            Assert.Equal("Hound", storedDog.DogBreed.Family);
            Assert.Equal(0.42, storedDog.DogBreed.DefaultStrideLengthM);
            Assert.Equal(new byte[] { 1, 2, 3 }, storedDog.DogBreed.Settings);
            Assert.Equal(monitor.Id, storedDog.MonitorId);
            Assert.Equal("00:11:22:33:44:55", storedDog.Monitor.IeeeAddress);
            Assert.Equal("0A0B0C0D0E0F", storedDog.Monitor.ConnectionKey);
            Assert.Equal(epoch, storedDog.Monitor.Epoch);
            Assert.Equal(MonitorModelVersion.PP02, storedDog.Monitor.ModelVersion);
            Assert.Equal("2.4.1", storedDog.Monitor.FirmwareVersion);
            Assert.Equal("C", storedDog.Monitor.HardwareVersion);
            Assert.Equal(2950, storedDog.Monitor.BatteryVoltage);
            // The stored dog can also be found from its monitor's id, and GetDogs returns it with
            // the monitor joined.
            Assert.Equal(dog.Id, (await reopened.DogRepository.GetDogForMonitor(monitor.Id)).Id);
            Assert.Equal(monitor.Id, Assert.Single(await reopened.DogRepository.GetDogs()).Monitor.Id);

            var storedUser = await reopened.UserRepository.GetUserById(user.Id);
            Assert.Equal("Ada", storedUser.FirstName);
            Assert.Equal("Lovelace", storedUser.LastName);
            Assert.Equal("ada@example.com", storedUser.Email);
            Assert.Equal("en-GB", storedUser.Culture);
            Assert.True(storedUser.TermsAgreed);
            Assert.Equal(terms, storedUser.TermsOfUseAgreedToAt);
            // A marketing consent time that was never set comes back as UtcTime.Undefined.
            Assert.Equal(UtcTime.Undefined, storedUser.MarketingConsentedToAt);
            Assert.Equal(Now, storedUser.CreatedAt);
            Assert.Empty(_logger.Errors);
        }

        [Fact]
        public async Task UpdatesAndDeletesArePersisted()
        {
            var database = await OpenDatabase();
            var dog = new Dog { Id = Guid.NewGuid(), Name = "Rex", DogBreed = new DogBreed { Id = Guid.NewGuid(), Name = "Boxer" } };
            await database.DogBreedRepository.InsertOrUpdateBreeds(new List<DogBreed> { dog.DogBreed });
            await database.DogRepository.InsertOrUpdateDog(dog);
            var user = new User { Id = Guid.NewGuid(), FirstName = "Gone" };
            await database.UserRepository.InsertOrUpdateUser(user);

            // Each step goes through a new instance, so the rename and the delete must reach the
            // file before the third instance reads it.
            var second = await OpenDatabase();
            var renamed = await second.DogRepository.GetDogById(dog.Id);
            renamed.Name = "Rexy";
            // Storing a dog whose id already exists replaces it: the third instance finds a single
            // dog with the new name.
            await second.DogRepository.InsertOrUpdateDog(renamed);
            await second.UserRepository.DeleteUserById(user.Id);

            var third = await OpenDatabase();
            Assert.Equal("Rexy", Assert.Single(await third.DogRepository.GetDogs()).Name);
            // A deleted user reads back as null by id and is missing from Get.
            Assert.Null(await third.UserRepository.GetUserById(user.Id));
            Assert.Empty(await third.UserRepository.Get());
            Assert.Empty(_logger.Errors);
        }

        [Fact]
        public async Task RemovingAMonitorFromTheDogThatHeldItUnlinksTheStoredDog()
        {
            var database = await OpenDatabase();
            var monitor = new Monitor { Id = Guid.NewGuid(), IeeeAddress = "00:11:22:33:44:66" };
            await database.MonitorRepository.InsertOrUpdateMonitor(monitor);
            var dog = new Dog { Id = Guid.NewGuid(), Name = "Rex", DogBreed = new DogBreed { Id = Guid.NewGuid(), Name = "Boxer" }, Monitor = monitor };
            await database.DogBreedRepository.InsertOrUpdateBreeds(new List<DogBreed> { dog.DogBreed });
            await database.DogRepository.InsertOrUpdateDog(dog);

            // As before attaching the monitor to another dog.
            await database.DogRepository.RemoveMonitorIdFromExistingDog(monitor.Id);

            // After the unlink, looking up a dog by that monitor finds nothing, and the dog row
            // itself keeps no MonitorId.
            Assert.Null(await database.DogRepository.GetDogForMonitor(monitor.Id));
            Assert.Null((await database.DogRepository.GetDogById(dog.Id)).MonitorId);
            Assert.Empty(_logger.Errors);
        }

        [Fact]
        public void StepBlocksOfOneDogAndTimeFromTwoMonitorsAreOneBlock()
        {
            var dogId = Guid.NewGuid();
            var first = new StepBlockModel { DogId = dogId, MonitorId = Guid.NewGuid(), DataTime = Now };
            var second = new StepBlockModel { DogId = dogId, MonitorId = Guid.NewGuid(), DataTime = Now };

            // The two blocks differ only in MonitorId, yet the set keeps one, so StepBlockModel
            // equality must leave the monitor out.
            Assert.Single(new HashSet<StepBlockModel> { first, second });
        }

        /// <summary>The app's SQLite provider on a file of the test's own (also the server stand-in tests' app database).</summary>
        internal class FileSqliteProvider : ISQLiteProvider
        {
            private readonly string _path;
            /// <summary>
            /// Every connection handed out stays listed until CloseAll, which closes each one.
            /// </summary>
            private readonly List<SQLiteAsyncConnection> _opened = new List<SQLiteAsyncConnection>();

            public FileSqliteProvider(string path) => _path = path;

            // As the app's providers: a new connection each call, DateTime stored as ticks.
            public SQLiteAsyncConnection Database()
            {
                var connection = new SQLiteAsyncConnection(_path, true);
                _opened.Add(connection);
                return connection;
            }

            /// <summary>
            /// The legacy database is not available here; any call to it throws.
            /// </summary>
            public SQLiteConnection LegacyDatabase() => throw new NotSupportedException();

            /// <summary>
            /// Sharing either file does nothing in these tests.
            /// </summary>
            public void ShareLegacyDatabaseFile() { }

            public void ShareCurrentDatabaseFile() { }

            public async Task CloseAll()
            {
                foreach (var connection in _opened)
                    await connection.CloseAsync();
                // Clearing the list means a second CloseAll, as in DisposeAsync after
                // OpenDatabase, closes nothing twice.
                _opened.Clear();
            }
        }

        internal class MemorySettings : ISettings
        {
            private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

            /// <summary>
            /// A missing key gives defaultValue; a stored value of another type makes the cast
            /// throw, for example reading a stored int as long.
            /// </summary>
            public T GetValueOrDefault<T>(string key, T defaultValue = default) => _values.TryGetValue(key, out var value) ? (T)value : defaultValue;

            public bool AddOrUpdateValue<T>(string key, T value)
            {
                // Adds or overwrites the key and reports success every time.
                _values[key] = value;
                return true;
            }

            public void Remove(string key) => _values.Remove(key);

            public void Clear() => _values.Clear();

            public bool Contains(string key) => _values.ContainsKey(key);
        }

        private class RecordingLogger : ILogger
        {
            public List<string> Errors { get; } = new List<string>();

            private void Record(LogLevel level, object detail)
            {
                // Relies on the LogLevel order: only Error and higher is kept, and a null detail
                // is stored as a null entry.
                if (level >= LogLevel.Error)
                    Errors.Add(detail?.ToString());
            }

            public void Log(LogEntry logEntry) => Record(logEntry.Level, logEntry.Data);

            public void Log(LogLevel level, object caller, LogData logData) => Record(level, logData);

            /// <summary>
            /// The string overload keeps the message, while the exception overloads keep the
            /// exception's text; the serialisables are never recorded.
            /// </summary>
            public void Log(LogLevel level, object caller, string message, params object[] serialisables) => Record(level, message);

            public void Log(LogLevel level, object caller, Exception exception, params object[] serialisables) => Record(level, exception);

            public void Log(LogLevel level, object caller, Exception exception, string message, params object[] serialisables) => Record(level, exception);
        }
    }
}
