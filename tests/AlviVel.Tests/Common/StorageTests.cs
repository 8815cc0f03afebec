/*
 * Checks LiteDB storage and the upload queue on temporary files. Each test gets a new instance, so
 * it also gets its own freshly made folder, which Dispose deletes with all its contents. The tests
 * cover stores and repositories that share a file or use separate ones, a database action that
 * cannot complete, and a queue item whose stored JSON is cut short.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using AlviVel.Common.Collections.Queue;
using AlviVel.Common.DataSync.Storage;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Storage.InMemory;
using AlviVel.Common.Storage.LiteDB;
using AlviVel.Common.Time;
using LiteDB;
using Xunit;

namespace AlviVel.Tests.Common
{
    public class StorageTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "alvivel-storage-" + Guid.NewGuid().ToString("N"));

        private class NoLog : ILogAdapter
        {
            public void Send(LogEntry logEntry) { }
            public bool ShouldLog(LogLevel level) => false;
        }

        public StorageTests() => Directory.CreateDirectory(_folder);

        public void Dispose() => Directory.Delete(_folder, true);

        /// <summary>
        /// Each call builds a new store over the same database name with a five-second connection
        /// key, so two calls reach one file.
        /// </summary>
        private static LiteDbPartitionedStore Store(string databaseName) =>
            new LiteDbPartitionedStore(new Logger(new NoLog()), new LiteDbConnectionKey(databaseName, TimeSpan.FromSeconds(5)), new BsonMapper());

        [Fact]
        public async Task DisposingOneStoreLeavesTheOthersWorking()
        {
            var name = Path.Combine(_folder, "store");
            var store = Store(name);

            // A second store on the same file is disposed before the first is used; the put and
            // read that follow must still succeed.
            Store(name).Dispose();
            await store.Put("dog", "weight", "10 kg");

            Assert.Equal(new[] { "10 kg" }, await store.GetPartition<string>("dog"));
        }

        [Fact]
        public async Task EachUploadQueueRepositoryKeepsToItsOwnFile()
        {
            // Every repository gets a file of its own under the test folder, so an item added
            // through one must not be counted by the other.
            LiteDbRepository Repository(string name) => new LiteDbRepository(new LiteDbConnectionKey(Path.Combine(_folder, name), TimeSpan.FromSeconds(5)),
                AlviVel.Common.Mapping.Profiles.LiteDbBsonMappingProfile.UploadQueue(), new Logger(new NoLog()), new AlviVel.Common.Storage.FileDeleter());
            using var first = Repository("first");
            using var second = Repository("second");

            await first.Add(new JsonQueueItem { Insertion = new PlatformTime().UtcNow, Data = "{}" });

            Assert.Equal(1, await first.Count<JsonQueueItem>());
            Assert.Equal(0, await second.Count<JsonQueueItem>());
        }

        [Fact]
        public async Task AFailedDatabaseActionFailsTheCallersTask()
        {
            // The database file's folder does not exist, so the put cannot store anything.
            var store = Store(Path.Combine(_folder, "missing", "store"));

            // ThrowsAnyAsync also accepts exceptions of derived types, so the test does not depend
            // on which exception LiteDB raises.
            await Assert.ThrowsAnyAsync<Exception>(() => store.Put("dog", "weight", "10 kg"));
        }

        [Fact]
        public void AnItemThatFailsToDeserialiseStaysInTheUploadQueue()
        {
            var timeNow = new PlatformTime();
            var repository = new InMemoryStorageRepository<JsonQueueItem>();
            // Stored text cut short, as a write interrupted part way leaves it.
            repository.Add(new JsonQueueItem { Insertion = timeNow.UtcNow, Data = "{\"UserId\":" });
            var queue = new UploadQueue(repository, new CustomNewtonsoftSerialisation(), timeNow, new Logger(new NoLog()));

            // Dequeue throws on the truncated JSON, and the count afterwards shows the item was
            // not removed.
            Assert.ThrowsAny<Exception>(() => queue.Dequeue());

            Assert.Equal(1, repository.Count());
        }
    }
}
