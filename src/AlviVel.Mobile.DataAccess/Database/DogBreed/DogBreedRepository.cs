/*
 * Keeps the locally stored dog breed list in SQLite, either replacing it wholesale, clearing it,
 * or merging new entries into it. Each write method takes the base class Semaphore before opening
 * a sqlite-net transaction and releases it in a finally block, so these writes run one at a time
 * against other callers of that semaphore. An exception inside a transaction rolls that
 * transaction back. Lookups by id go straight through the base Get without the semaphore.
 */
using AlviVel.Common.Logging;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Models;
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Mobile.DataAccess.Database.DogBreed
{
    public class DogBreedRepository : BaseRepository<AlviVel.Mobile.Models.DogBreed>, IDogBreedRepository
    {
        private readonly ILogger _logger;

        public DogBreedRepository(ILogger logger, SQLiteAsyncConnection connection) : base(connection)
        {
            _logger = logger;
        }

        #region Public

        public Task<AlviVel.Mobile.Models.DogBreed> GetBreedById(Guid dogBreedId)
        {
            return Get(dogBreedId);
        }

        /// <summary>
        /// Deletes every breed row and inserts the given list in one transaction. Returns the same
        /// list when the insert count matches its length and null when it does not; in that case
        /// the transaction still commits, because no exception is raised.
        /// </summary>
        public async Task<List<AlviVel.Mobile.Models.DogBreed>> DropAndInsertBreeds(List<AlviVel.Mobile.Models.DogBreed> dogBreeds)
        {
            bool result = true;
            try
            {
                await Semaphore.WaitAsync();
                await Connection.RunInTransactionAsync(transaction =>
                {
                    _logger.Log(LogEntry.Debug(this, "Begin transaction before delete/insert dog breeds"));
                    var deleted = transaction.DeleteAll<AlviVel.Mobile.Models.DogBreed>();
                    _logger.Log(LogEntry.Debug(this, "Delete output: " + deleted));

                    var inserted = transaction.InsertAll(dogBreeds);
                    _logger.Log(LogEntry.Debug(this, "Insert output: " + inserted));
                    _logger.Log(LogEntry.Debug(this, "End transaction after delete/insert dog breeds"));

                    // For example, three breeds with an insert count of 2 gives false, and the
                    // caller receives null even though two rows were written.
                    result = inserted == dogBreeds.Count;
                });
            }
            finally
            {
                Semaphore.Release();
            }

            return result ? dogBreeds : null;
        }

        public async Task DeleteAllBreeds()
        {
            try
            {
                await Semaphore.WaitAsync();
                await Connection.RunInTransactionAsync(transaction =>
                {
                    _logger.Log(LogEntry.Debug(this, "Begin delete all dog breeds"));
                    var deleted = transaction.DeleteAll<AlviVel.Mobile.Models.DogBreed>();
                    _logger.Log(LogEntry.Debug(this, "End delete all output: " + deleted));
                });
            }
            finally
            {
                Semaphore.Release();
            }
        }

        /// <summary>
        /// Merges by primary key: each breed is updated in place and inserted only when the update
        /// touched no rows. A breed whose insert also reports zero rows makes the result false, but
        /// the loop continues and the rest are committed; an empty list returns true.
        /// </summary>
        public async Task<bool> InsertOrUpdateBreeds(List<AlviVel.Mobile.Models.DogBreed> dogBreeds)
        {
            bool result = true;
            try
            {
                await Semaphore.WaitAsync();
                await Connection.RunInTransactionAsync(connection =>
                {
                    _logger.Log(LogEntry.Debug(this, "Begin transaction before update/insert dog breeds"));

                    foreach (var dogBreed in dogBreeds)
                    {
                        _logger.Log(LogEntry.Debug(this, "Update/Insert breed: " + dogBreed.Name));
                        var updateResult = connection.Update(dogBreed);
                        if (updateResult == 0)
                            updateResult = connection.Insert(dogBreed);

                        if (updateResult == 0)
                        {
                            result = false;
                        }
                    }

                    _logger.Log(LogEntry.Debug(this, "End transaction after update/insert dog breeds"));
                });

            }
            finally
            {
                Semaphore.Release();
            }

            return result;
        }

        #endregion
    }
}
