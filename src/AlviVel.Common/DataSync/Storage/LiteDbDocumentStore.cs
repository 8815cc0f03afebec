/*
 * Base for stores that run work against a LiteDB database one action at a time. PerformDbAction
 * waits on a process-wide semaphore, opens a fresh database with the store's key and mapper, runs
 * the action and then disposes the database. ClearCollections opens the database with the global
 * mapper and drops each collection, logging any it cannot drop.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LiteDB;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.DataTransfer;
using AlviVel.Common.Storage.LiteDB;

namespace AlviVel.Common.DataSync.Storage
{
	public abstract class LiteDbDocumentStore
	{
		/// <summary>
		/// Static with a count of one, so actions from all instances of every derived store are
		/// serialised, not just those of one instance.
		/// </summary>
		private static readonly SemaphoreSlim Semaphore;
		protected readonly ILogger _logger;
		protected readonly CancellationTokenSource _tokenSource;
		protected readonly ConnectionKey _dbConnectionKey;
		private readonly BsonMapper _mapper;

		static LiteDbDocumentStore() => Semaphore = new SemaphoreSlim(1, 1);

		protected LiteDbDocumentStore(ILogger logger, ConnectionKey dbConnectionKey, BsonMapper mapper)
		{
			_logger = logger;
			_dbConnectionKey = dbConnectionKey;
			_mapper = mapper;
			_tokenSource = new CancellationTokenSource();
		}

		public static void ClearCollections(LiteDbConnectionKey connectionKey, ILogger logger)
		{
			if (null == connectionKey) { throw new ArgumentNullException(nameof(connectionKey)); }
			if (null == logger) { throw new ArgumentNullException(nameof(logger)); }

			using (var db = OpenDatabase(connectionKey, BsonMapper.Global))
			{
				var collectionNames = db.GetCollectionNames().ToList();
				foreach (var collectionName in collectionNames)
				{
					if (!db.DropCollection(collectionName))
					{
						logger.Log(LogEntry.Warn(nameof(LiteDbDocumentStore), LogData.Create($"Unable to drop collection '{collectionName}'")));
					}
				}
			}
		}

		protected async Task PerformDbAction(Action<LiteDatabase> dbAction)
		{
			try
			{
				await Semaphore.WaitAsync();

				await Task.Run(() =>
				{
					using (var db = OpenDatabase(_dbConnectionKey, _mapper))
					{
						dbAction(db);
					}
				});
			}
			catch (LiteException le)
			{
				// LiteDB exceptions are logged as warnings, and any other exception falls to the
				// next handler and is logged as an error.
				_logger.Log(LogEntry.Warn(this, LogData.Create(le)));
				// Every LiteDB error is logged and rethrown, so the caller sees the failure.
				throw;
			}
			catch (Exception e)
			{
				_logger.Log(LogEntry.Error(this, LogData.Create(e)));
				throw;
			}
			finally
			{
				// Releases only when the count is zero, so a release can never push the count
				// above its maximum of one.
				if (Semaphore.CurrentCount == 0)
				{
					Semaphore.Release();
				}
			}
		}

		protected static LiteDatabase OpenDatabase(ConnectionKey key, BsonMapper mapper) => new LiteDatabase(key.Value, mapper);

		public void Dispose()
		{
			// The static semaphore is shared by every other store instance in the process, so it
			// is left undisposed.
			_tokenSource.Dispose();
		}
	}
}
