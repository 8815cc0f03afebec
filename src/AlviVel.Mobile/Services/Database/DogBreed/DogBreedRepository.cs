/*
 * Stores the dog breed list and offers three ways to write it: replace the whole table, clear it,
 * or insert-or-update each breed. Each write holds the base repository's Semaphore and runs in one
 * transaction. GetBreedById passes straight through to the base Get.
 */
namespace AlviVel.Mobile.Services.Database.DogBreed
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using AlviVel.Common.Logging;

    using SQLite;

    public class DogBreedRepository : BaseRepository<Models.DogBreed>, IDogBreedRepository
    {
        private readonly ILogger _logger;

        public DogBreedRepository(ILogger logger, SQLiteAsyncConnection connection)
            : base(connection)
        {
            _logger = logger;
        }

        public Task<Models.DogBreed> GetBreedById(Guid dogBreedId)
        {
            return Get(dogBreedId);
        }

        public async Task<List<Models.DogBreed>> DropAndInsertBreeds(List<Models.DogBreed> dogBreeds)
        {
            var didSucceed = true;

            try
            {
                await Semaphore.WaitAsync().ConfigureAwait(false);

                await Connection.RunInTransactionAsync(transaction =>
                {
                    _logger.Log(LogEntry.Debug(this, $@"Begin transaction before delete/insert dog breeds"));
                    // The old rows are removed first, so the inserted list becomes the whole
                    // table.
                    var deleteOutput = transaction.DeleteAll<Models.DogBreed>();
                    _logger.Log(LogEntry.Debug(this, $@"Delete output: {deleteOutput}"));

                    var insertCount = transaction.InsertAll(dogBreeds, true);
                    _logger.Log(LogEntry.Debug(this, $@"Insert output: {insertCount}"));

                    _logger.Log(LogEntry.Debug(this, $@"End transaction after delete/insert dog breeds"));

                    // Success means every breed was inserted. For example, with 5 breeds and an
                    // insert count of 4, the method returns null instead of the list.
                    didSucceed = insertCount == dogBreeds.Count;
                }).ConfigureAwait(false);
            }
            finally
            {
                Semaphore.Release();
            }

            return didSucceed ? dogBreeds : null;
        }

        public async Task DeleteAllBreeds()
        {
            try
            {
                await Semaphore.WaitAsync().ConfigureAwait(false);

                await Connection.RunInTransactionAsync(transaction =>
                {
                    _logger.Log(LogEntry.Debug(this, $@"Begin delete all dog breeds"));
                    var deleteOutput = transaction.DeleteAll<Models.DogBreed>();
                    _logger.Log(LogEntry.Debug(this, $@"End delete all output: {deleteOutput}"));
                }).ConfigureAwait(false);
            }
            finally
            {
                Semaphore.Release();
            }
        }

        public async Task<bool> InsertOrUpdateBreeds(List<Models.DogBreed> dogBreeds)
        {
            var result = true;

            try
            {
                await Semaphore.WaitAsync().ConfigureAwait(false);

                await Connection.RunInTransactionAsync(connection =>
                {
                    _logger.Log(LogEntry.Debug(this, $@"Begin transaction before update/insert dog breeds"));
                    foreach (var dogBreed in dogBreeds)
                    {
                        _logger.Log(LogEntry.Debug(this, $@"Update/Insert breed: " + dogBreed.Name));
                        // Update matches on the breed's primary key and returns the number of rows
                        // changed. A result of 0 means the breed is not stored yet, so it is
                        // inserted.
                        var rows = connection.Update(dogBreed);
                        if (rows == 0)
                        {
                            rows = connection.Insert(dogBreed);
                        }

                        //ran out of rows
                        if (rows == 0)
                        {
                            // A breed that neither updates nor inserts only marks the result
                            // false. The loop continues, the other breeds are still written, and
                            // the caller gets false rather than an exception.
                            result = false;
                        }
                    }

                    _logger.Log(LogEntry.Debug(this, $@"End transaction after update/insert dog breeds"));
                }).ConfigureAwait(false);
            }
            finally
            {
                Semaphore.Release();
            }

            return result;
        }
    }
}
