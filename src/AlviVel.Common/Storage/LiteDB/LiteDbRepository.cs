/*
 * Stores documents in a LiteDB database file, one collection per document type, and can wipe and
 * recreate that file. Every public read or write goes through PerformSafeAction or
 * PerformSafeFunction. These run the work on a queue lock shared by all instances and, when the
 * exception looks like file corruption, log it, delete and recreate the database, then retry once.
 * Teardown uses the same path to reset the file on purpose. Dispose releases the underlying
 * repository and can be called more than once without further effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using LiteDB;
using AlviVel.Common.Extensions;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Locking;
using AlviVel.Common.Logging;
using LogData = AlviVel.Common.Logging.LogData;

namespace AlviVel.Common.Storage.LiteDB {
    public class LiteDbRepository : ITeardownableDocumentRepository {
        /// <summary>
        /// Each instance works against the database of its own connection key.
        /// </summary>
        private LiteRepository _liteRepository;
        /// <summary>
        /// Shared by all instances: raised once per construction and lowered on the first Dispose
        /// of each instance.
        /// </summary>
        private static int _instanceCount;
        private bool _disposed;
        
        private readonly BsonMapper _bsonMapper;
        private readonly LiteDbConnectionKey _connectionKey;
        /// <summary>
        /// Static, so work from every instance, whatever its connection key, goes through this one
        /// lock.
        /// </summary>
        private static readonly QueueLock _lock = new QueueLock();
        private readonly ILogger _logger;
        private readonly IFileDeleter _fileDeleter;

        public LiteDbRepository(LiteDbConnectionKey connectionKey, BsonMapper bsonMapper, ILogger logger, IFileDeleter fileDeleter) {
            if (connectionKey == null) {
                throw new ArgumentNullException(nameof(connectionKey));
            }

            if (bsonMapper == null) {
                throw new ArgumentNullException(nameof(bsonMapper));
            }

            if (logger == null) {
                throw new ArgumentNullException(nameof(logger));
            }

            if (fileDeleter == null) {
                throw new ArgumentNullException(nameof(fileDeleter));
            }

            // Assigned before the other fields and only after all arguments are checked.
            _liteRepository = new LiteRepository(connectionKey.Value, bsonMapper);
            Interlocked.Increment(ref _instanceCount);
            _connectionKey = connectionKey;
            _logger = logger;
            _fileDeleter = fileDeleter;
            _bsonMapper = bsonMapper;
        }

        public async Task Add<T>(T data)
            where T : class, IIdentifiable {
            if (data == null) {
                throw new ArgumentNullException(nameof(data));
            }
            
            await PerformSafeAction(() => _liteRepository.Insert<T>(data, GetCollectionName<T>()));
        }

        public async Task Delete<T>(T data)
            where T : class, IIdentifiable {
            if (data == null) {
                throw new ArgumentNullException(nameof(data));
            }
            
            // Deletion is by Id alone; other fields of the passed object play no part.
            await PerformSafeAction(() => _liteRepository.Delete<T>(new BsonValue(data.Id), GetCollectionName<T>()));
        }

        public async Task<IEnumerable<T>> Where<T>(Expression<Func<T, bool>> predicate)
            where T : class, IIdentifiable {
            if (predicate == null) {
                throw new ArgumentNullException(nameof(predicate));
            }

            return await PerformSafeFunction(() => _liteRepository.Fetch<T>(predicate, GetCollectionName<T>()));
        }

        public async Task<int> Count<T>() {
            // Counts through the raw collection by name, so T needs no entity constraint here.
            return await PerformSafeFunction(() => _liteRepository.Database.GetCollection(GetCollectionName<T>()).Count());
        }

        /// <summary>
        /// Performs the given action within a queue lock. If the database appears corrupt, it will regenerate the
        /// database then try the action again.
        /// </summary>
        private async Task PerformSafeAction(Action action) {
            // The when filter lets exceptions that ExceptionIndicatesCorruption rejects propagate
            // untouched; a failure in the single retry also propagates, without a second
            // regeneration.
            await _lock.EnqueueAsyncAction(() => {
                try {
                    action();
                } catch (Exception e) when (ExceptionIndicatesCorruption(e)){
                    RegenerateCorruptedDatabaseFile();
                    action();
                }

                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// Runs the given function within a queue lock. If the database appears corrupt, it will regenerate the
        /// database then try the function again.
        /// </summary>
        /// <returns>Whatever the function returns when it is ultimately run</returns>
        private async Task<T> PerformSafeFunction<T>(Func<T> function) {
            T returnValue = default;
            // returnValue is captured by the lambda and set inside the lock; it is returned only
            // after the enqueued work has been awaited.
            await _lock.EnqueueAsyncAction(() => {
                try {
                    returnValue = function();
                } catch (Exception e) when (ExceptionIndicatesCorruption(e)){
                    RegenerateCorruptedDatabaseFile();
                    returnValue = function();
                }

                return Task.CompletedTask;
            });

            return returnValue;
        }

        private static bool ExceptionIndicatesCorruption(Exception exception) {
            // These four exception types are treated as signs of a damaged file; any other type
            // counts as an ordinary failure.
            return exception is InvalidCastException ||
                   exception is KeyNotFoundException ||
                   exception is IOException ||
                   exception is IndexOutOfRangeException;
        }

        public async Task Teardown() {
            // Goes through the shared lock like any other operation, so the reset waits its turn
            // in the queue.
            await PerformSafeAction(RegenerateDbFile);
        }

        private void RegenerateCorruptedDatabaseFile() {
            _logger.Log(LogEntry.Error(this, LogData.Create("Corrupted database encountered, regenerating...")));
            RegenerateDbFile();
        }

        private void RegenerateDbFile() {
            // Failures while disposing or deleting are logged and swallowed, so a fresh repository
            // is still created below even if the old file could not be removed.
            try {
                _liteRepository.Dispose();
                _fileDeleter.Delete(_connectionKey.FilePath);
            } catch (Exception e) {
                _logger.Log(LogEntry.Error(this, LogData.Create(e)));
            }

            // Create a new repository, it should create/overwrite the file as needed
            _liteRepository = new LiteRepository(_connectionKey.Value, _bsonMapper);
        }
        
        /// <summary>
        /// Each operation names its collection from T through GetSeperatedClassNameFor with "_" as
        /// separator.
        /// </summary>
        private static string GetCollectionName<T>() => typeof(T).GetSeperatedClassNameFor("_");

        public void Dispose() {
            // The flag makes repeat calls return early, so the instance count is lowered and the
            // repository disposed only once.
            if (_disposed) {
                return;
            }

            _disposed = true;
            Interlocked.Decrement(ref _instanceCount);
            _liteRepository.Dispose();
        }
    }
}
