/*
 * Stores dogs and, through them, their monitors, and rebuilds each dog's DogBreed and Monitor
 * links when dogs are read. GetDogs resolves those links in memory from whole-table reads inside
 * one transaction. The single-dog reads and GetDirtyDogs instead load links per dog through
 * LoadBreedFromBreedId and LoadMonitorFromMonitorId. Write methods take the base repository's
 * Semaphore and release it in finally, and InsertDogsAndMonitors treats the given list as the
 * complete set, deleting stored dogs and monitors that are missing from it.
 */
namespace AlviVel.Mobile.Services.Database.Dog
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using AlviVel.Common.Legacy.DTO;
    using AlviVel.Common.Logging;
    using AlviVel.Common.Time;
    using AlviVel.Mobile.Extensions;
    using AlviVel.Mobile.Models;

    using SQLite;

    public class DogRepository : BaseRepository<Models.Dog>, IDogRepository
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Supplies the current UTC time used to stamp new dogs in InsertOrUpdateDog.
        /// </summary>
        private readonly ITimeNow _timeNow;

        public DogRepository(ILogger logger, ITimeNow timeNow, SQLiteAsyncConnection connection)
            : base(connection)
        {
            _logger = logger;
            _timeNow = timeNow;
        }

        public async Task<List<Models.Dog>> GetDogs()
        {
            List<Models.Dog> dogs = null;

            try
            {
                await Semaphore.WaitAsync().ConfigureAwait(false);

                await Connection.RunInTransactionAsync(t =>
                {
                    // All three tables are read in the same transaction, so dogs, breeds and
                    // monitors are matched against one consistent state.
                    dogs = t.Table<Models.Dog>().ToList();

                    var dogBreeds = t.Table<Models.DogBreed>().ToList();
                    var monitors = t.Table<Models.Monitor>().ToList();

                    foreach (var dog in dogs)
                    {
                        // last resort to get this info is we have null in the db
                        dog.DogBreed = GetDogBreed(dog.Id, dog.DogBreedId, dogBreeds);

                        // A dog without a monitor id keeps whatever Monitor it was read with.
                        // Otherwise Monitor becomes the row with that id, or null if no such row
                        // exists.
                        if (dog.MonitorId != null
                            && dog.MonitorId != Guid.Empty)
                        {
                            dog.Monitor = monitors.FirstOrDefault(m => m.Id == dog.MonitorId);
                        }
                    }
                }).ConfigureAwait(false);
            }
            finally
            {
                Semaphore.Release();
            }

            return dogs;
        }

        public async Task<Models.Dog> GetDogForMonitor(Guid? monitorId)
        {
            // Both null and Guid.Empty are rejected because either value would match dogs that
            // have no monitor.
            if (monitorId == null || monitorId == Guid.Empty)
            {
                throw new ArgumentException("monitorId must not be null or empty when calling GetDogForMonitor");
            }

            _logger.Log(LogEntry.Debug(this, $"Get Dog with MonitorId {monitorId}"));

            // Get with a predicate yields one dog or null, and the breed and monitor are loaded
            // only when a dog is found.
            var dog = await Get(d => d.MonitorId == monitorId).ConfigureAwait(false);

            if (dog != null)
            {
                await dog.LoadBreedFromBreedId().ConfigureAwait(false);
                await dog.LoadMonitorFromMonitorId().ConfigureAwait(false);
            }

            return dog;
        }

        public async Task<Models.Dog> GetDogById(Guid dogId)
        {
            _logger.Log(LogEntry.Debug(this, $"Get Dog with Id {dogId}"));

            var dog = await Get(dogId).ConfigureAwait(false);

            if (dog != null)
            {
                await dog.LoadBreedFromBreedId().ConfigureAwait(false);

                // Unlike GetDogForMonitor, this loads the monitor only when the dog has a
                // non-empty MonitorId.
                if (dog.MonitorId != null && dog.MonitorId != Guid.Empty)
                {
                    await dog.LoadMonitorFromMonitorId().ConfigureAwait(false);
                }
            }

            return dog;
        }

        public async Task<List<Models.Dog>> InsertDogsAndMonitors(
			List<Models.Dog> dogs)
		{
			try
			{
				await Semaphore.WaitAsync().ConfigureAwait(false);

				await Connection.RunInTransactionAsync(transaction =>
				{
					_logger.Log(LogEntry.Debug(this, "Begin transaction, insert/update/delete explicit dogs"));

					// Existing rows are read inside the transaction, so the insert-or-update
					// choice and the deletions below see the same state.
					var existingDogs = transaction.Table<Models.Dog>().ToList();
					var existingMonitors = transaction.Table<Models.Monitor>().ToList();

					// Monitors come only from the dogs' Monitor properties, so a dog with a null
					// Monitor adds nothing here.
					var newMonitors = dogs.Select(x => x.Monitor).Where(y => y != null).ToList();

					var modelIds = new List<Guid>();

					foreach (var model in dogs)
					{
						// Contains relies on the Dog model's equality to choose between Update and
						// Insert.
						if (existingDogs.Contains(model))
						{
							_logger.Log(LogEntry.Debug(this, $@"Updating existing dog {model.Id} {model.Name}"));
							transaction.Update(model, typeof(Models.Dog));
						}
						else
						{
							_logger.Log(LogEntry.Debug(this, $@"Inserting new dog {model.Id} {model.Name}"));
							transaction.Insert(model, typeof(Models.Dog));
						}

                        // Collects the ids of every incoming dog, which are used below to find
                        // stored dogs no longer in the list.
                        modelIds.Add(model.Id);
					}

					_logger.Log(LogEntry.Debug(this, $"Found {newMonitors.Count} attached monitors on the new dogs collection"));

					var monitorIds = new List<Guid>();
					foreach (var model in newMonitors)
					{
						if (existingMonitors.Contains(model))
						{
							_logger.Log(LogEntry.Debug(this, $"Updating exiting monitor {model.Id}"));
							transaction.Update(model, typeof(Models.Monitor));
						}
						else
						{
							_logger.Log(LogEntry.Debug(this, $"Inserting new monitor {model.Id}"));
							transaction.Insert(model, typeof(Models.Monitor));
						}

						monitorIds.Add(model.Id);
					}

					// Deletion runs only when both lists are non-empty, so an empty input never
					// clears the table. For example, with stored dogs A and B and incoming dogs A
					// and C, A is updated, C is inserted and B is deleted.
					if (existingDogs.Count > 0 && modelIds.Count > 0)
					{
						foreach (var exisitingModel in existingDogs)
						{
							if (!modelIds.Contains(exisitingModel.Id))
							{
								_logger.Log(LogEntry.Debug(this, $"Deleting removed dog {exisitingModel.Id} {exisitingModel.Name}"));
								transaction.Delete(exisitingModel);
							}
						}
					}

					// The same rule applies to monitors. If no incoming dog carries a Monitor,
					// monitorIds is empty and no stored monitor is deleted.
					if (existingMonitors.Count > 0 && monitorIds.Count > 0)
					{
						foreach (var exisitingMonitor in existingMonitors)
						{
							if (!monitorIds.Contains(exisitingMonitor.Id))
							{
								_logger.Log(LogEntry.Debug(this, $"Deleting removed monitor {exisitingMonitor.Id}"));
								transaction.Delete(exisitingMonitor);
							}
						}
					}

					_logger.Log(LogEntry.Debug(this, "End transaction, insert/update/delete explicit dogs"));

                }).ConfigureAwait(false);
			}
			finally
			{
				Semaphore.Release();
			}

			return dogs;
		}

        public async Task<List<Models.Dog>> InsertDogs(List<Models.Dog> dogs, bool deleteAllFirst)
        {
            try
            {
                await Semaphore.WaitAsync().ConfigureAwait(false);

                _logger.Log(LogEntry.Debug(this, $"Inserting list of {dogs?.Count} Dogs to local database"));

                bool shouldInsertList = false;

                if (deleteAllFirst)
                {
                    _logger.Log(LogEntry.Debug(this, $"Deleting all Dogs from local database"));
                    // Removes every dog row before the given list is inserted, so the table ends
                    // up holding only the given dogs.
                    var sqlQuery = $"DELETE FROM {nameof(Models.Dog)}";
                    var deleteResult = await Connection.ExecuteAsync(sqlQuery).ConfigureAwait(false);

                    _logger.Log(LogEntry.Debug(this, $"Deleting {deleteResult} Dogs from local database"));

                    shouldInsertList = true;
                }

                if (shouldInsertList)
                {
                    _logger.Log(LogEntry.Debug(this, $"Inserting list of {dogs?.Count} Dogs into local database"));
                    // The true argument runs the bulk insert in one transaction, and the returned
                    // count is logged.
                    var result = await Connection.InsertAllAsync(dogs, true).ConfigureAwait(false);
                    _logger.Log(LogEntry.Debug(this, $"Inserted {result} Dogs into local database"));
                }

                _logger.Log(LogEntry.Debug(this, $"SUCCESS inserting list of {dogs?.Count} Dogs to local database"));
            }
            finally
            {
                Semaphore.Release();
            }

            return dogs;
        }

        public async Task RemoveMonitorIdFromExistingDog(Guid? monitorId)
        {
            // Null is rejected before the Semaphore is taken, with a plain Exception rather than
            // an ArgumentException.
            if (monitorId == null)
            {
                throw new Exception("MonitorId is null when removing MonitorId from existing Dog");
            }

            try
            {
                await Semaphore.WaitAsync().ConfigureAwait(false);

                _logger.Log(LogEntry.Debug(this, $"Remove Monitor Id from existing dog given Monitor {monitorId}"));

                // Get returns a single dog, so only that dog is changed even if others share the
                // monitor id.
                var found = await Get(f => f.MonitorId == monitorId).ConfigureAwait(false);

                if (found != null)
                {
                    _logger.Log(LogEntry.Debug(this, $"Dog {found.Name} found in DB for Monitor {monitorId}"));

                    // Clears the Monitor property and saves the dog through the base Update.
                    found.Monitor = null;
                    await Update(found).ConfigureAwait(false);

                    _logger.Log(LogEntry.Debug(this, $"Dog {found.Name} with Monitor {monitorId} has monitor removed"));
                }
                else
                {
                    _logger.Log(LogEntry.Debug(this, $"Dog not found in DB for Monitor {monitorId}"));
                }
            }
            finally
            {
                Semaphore.Release();
            }
        }

        public async Task<Models.Dog> InsertOrUpdateDog(Models.Dog dog)
        {
            try
            {
                await Semaphore.WaitAsync().ConfigureAwait(false);

                _logger.Log(LogEntry.Debug(this, $"Insert or update Dog with Name/Id {dog.Name}/{dog.Id}"));

                // Existence is decided by reading the dog by its Id. The result only picks Insert
                // or Update and is not merged into the given dog.
                var found = await GetDogById(dog.Id).ConfigureAwait(false);

                if (found == null)
                {
                    _logger.Log(LogEntry.Debug(this, $"Dog {dog.Name} not found in DB"));

                    // Timestamps are filled only when both are undefined, and then both get the
                    // same instant. A dog with either value already set keeps its values, and the
                    // update branch never touches them.
                    if (dog.CreatedAt == UtcTime.Undefined &&
                        dog.LastModified == UtcTime.Undefined)
                    {
                        dog.LastModified = dog.CreatedAt = _timeNow.UtcNow;
                    }

                    _logger.Log(LogEntry.Debug(this, $"Inserting dog {dog.Name} into DB"));

                    await Insert(dog).ConfigureAwait(false);
                }
                else
                {
                    _logger.Log(LogEntry.Debug(this, $"Dog {dog.Name} exists in DB"));
                    _logger.Log(LogEntry.Debug(this, $"Updating dog {dog.Name} in DB"));

                    await Update(dog).ConfigureAwait(false);
                }

                _logger.Log(LogEntry.Debug(this, $"Dog {dog.Name} inserted or updated"));
            }
            finally
            {
                Semaphore.Release();
            }

            return dog;
        }

        public async Task<List<Models.Dog>> GetDirtyDogs()
        {
            // The null argument passes no ordering, so dirty dogs come back in whatever order the
            // query returns them.
            var dirtyDogs = await Get<List<Models.Dog>>(d => d.IsDirty, null).ConfigureAwait(false);

            foreach (var dog in dirtyDogs)
            {
                // A breed already set on the dog is kept, while the monitor is loaded for every
                // dog regardless of its MonitorId.
                if (dog.DogBreed == null)
                {
                    await dog.LoadBreedFromBreedId().ConfigureAwait(false);
                }

                await dog.LoadMonitorFromMonitorId().ConfigureAwait(false);
            }

            return dirtyDogs;
        }

        private Models.DogBreed GetDogBreed(Guid dogId, Guid dogBreedId, List<Models.DogBreed> breeds)
        {
            // If neither the dog's own breed nor the mixed medium breed is in the list, this
            // returns null.
            var dogBreed = breeds.FirstOrDefault(w => w.Id == dogBreedId);
            if (dogBreed == null)
            {
                _logger.Log(LogLevel.Warn, this, "Breed cannot be found for local dog, setting to default breed", dogId, dogBreedId);
                dogBreed = breeds.FirstOrDefault(w => w.Id == AlviVel.Common.Legacy.DTO.DogBreed.MixedBreedMedium.Id);
            }

            return dogBreed;
        }
    }
}
