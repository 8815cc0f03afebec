/*
 * Keeps dogs in the local SQLite database and returns them with their breed and monitor attached.
 * GetDogs and InsertDogsAndMonitors each run one transaction while holding the base class's
 * Semaphore, reading whole tables and matching rows in memory. GetDogById and GetDogForMonitor
 * instead go through the base Get and the injected breed and monitor repositories.
 * InsertDogsAndMonitors mirrors an incoming list, inserting, updating and deleting dogs and
 * monitors so the local tables match it. Timestamps for new dogs come from the injected clock.
 */
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.DataAccess.Extensions;
using AlviVel.Mobile.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IDogBreedRepository = AlviVel.Mobile.DataAccess.Database.DogBreed.IDogBreedRepository;
using IMonitorRepository = AlviVel.Mobile.DataAccess.Database.Monitor.IMonitorRepository;
using DogBreedDTO = AlviVel.Common.Legacy.DTO.DogBreed;
using SQLite;

namespace AlviVel.Mobile.DataAccess.Database.Dog
{
	public class DogRepository : BaseRepository<Models.Dog>, IDogRepository
	{
		private readonly ILogger _logger;
		private readonly ITimeNow _timeNow;
		/// <summary>
		/// The breed and monitor repositories serve the single-dog paths; GetDogs reads those
		/// tables directly inside its transaction.
		/// </summary>
		private readonly IDogBreedRepository _breedRepository;
		private readonly IMonitorRepository _monitorRepository;

		public DogRepository(ILogger logger, ITimeNow timeNow, IDogBreedRepository breedRepository, IMonitorRepository monitorRepository, SQLiteAsyncConnection connection) : base(connection)
		{
			_logger = logger;
			_timeNow = timeNow;
			_breedRepository = breedRepository;
			_monitorRepository = monitorRepository;
		}

		public async Task<List<Models.Dog>> GetDogs()
		{
			List<Models.Dog> dogs = null;

			try
			{
				await Semaphore.WaitAsync();
				// All three tables are read in one transaction, so dogs are paired with breeds and
				// monitors from the same read, without a query per dog.
				await Connection.RunInTransactionAsync(t =>
				{
					dogs = t.Table<Models.Dog>().ToList();
					var breeds = t.Table<Models.DogBreed>().ToList();
					var monitors = t.Table<Models.Monitor>().ToList();

					foreach (var dog in dogs)
					{
						dog.DogBreed = GetDogBreed(dog.Id, dog.DogBreedId, breeds);
						// Dogs with no MonitorId or Guid.Empty are skipped; a MonitorId with no
						// matching row leaves Monitor null.
						if (dog.MonitorId != null && dog.MonitorId != Guid.Empty)
							dog.Monitor = monitors.FirstOrDefault(m => m.Id == dog.MonitorId);
					}
				});
			}
			finally
			{
				Semaphore.Release();
			}

			return dogs;
		}

		public async Task<Models.Dog> GetDogForMonitor(Guid? monitorId)
		{
			// Null and Guid.Empty are rejected up front, so the lookup never matches dogs that
			// have no monitor.
			if (!monitorId.HasValue || monitorId.Value == Guid.Empty) throw new ArgumentException("monitorId must not be null or empty when calling GetDogForMonitor");

			_logger.Log(LogEntry.Debug(this, $"Get Dog with MonitorId {monitorId}"));
			// Breed and monitor are attached only when a dog is found; otherwise null is returned.
			var dog = await Get(d => d.MonitorId == monitorId);

			if (dog != null)
			{
				await dog.LoadBreedFromBreedId(_breedRepository);
				await dog.LoadMonitorFromMonitorId(_monitorRepository);
			}

			return dog;
		}

		public async Task<Models.Dog> GetDogById(Guid dogId)
		{
			_logger.Log(LogEntry.Debug(this, $"Get Dog with Id {dogId}"));
			var dog = await Get(dogId);

			if (dog != null)
			{
				await dog.LoadBreedFromBreedId(_breedRepository);
				// Unlike GetDogForMonitor, the monitor is loaded only when the dog has a non-empty
				// MonitorId.
				if (dog.MonitorId != null && dog.MonitorId != Guid.Empty)
					await dog.LoadMonitorFromMonitorId(_monitorRepository);
			}

			return dog;
		}

		public async Task<List<Models.Dog>> InsertDogsAndMonitors(List<Models.Dog> dogs)
		{
			try
			{
				await Semaphore.WaitAsync();
				await Connection.RunInTransactionAsync(transaction =>
				{
					_logger.Log(LogEntry.Debug(this, $"Begin transaction, insert/update/delete explicit dogs"));
					// Rows read here decide insert versus update and, later, which rows to delete.
					var dbDogs = transaction.Table<Models.Dog>().ToList();
					var dbMonitors = transaction.Table<Models.Monitor>().ToList();
					// Only monitors attached to incoming dogs take part in the sync; dogs with a
					// null Monitor contribute nothing here.
					var newMonitors = dogs.Select(x => x.Monitor).Where(y => y != null).ToList();

					var apiDogIds = new List<Guid>();
					foreach (var dog in dogs)
					{
						// Contains relies on Models.Dog equality to spot an existing row.
						if (dbDogs.Contains(dog))
						{
							_logger.Log(LogEntry.Debug(this, $"Updating existing dog {dog.Id} {dog.Name}"));
							transaction.Update(dog);
						}
						else
						{
							_logger.Log(LogEntry.Debug(this, $"Inserting new dog {dog.Id} {dog.Name}"));
							transaction.Insert(dog);
						}
						apiDogIds.Add(dog.Id);
					}

					_logger.Log(LogEntry.Debug(this, $"Found {newMonitors.Count} attached monitors on the new dogs collection"));
					var apiMonitorIds = new List<Guid>();
					foreach (var monitor in newMonitors)
					{
						if (dbMonitors.Contains(monitor))
						{
							_logger.Log(LogEntry.Debug(this, $"Updating exiting monitor {monitor.Id}"));
							transaction.Update(monitor);
						}
						else
						{
							_logger.Log(LogEntry.Debug(this, $"Inserting new monitor {monitor.Id}"));
							transaction.Insert(monitor);
						}
						apiMonitorIds.Add(monitor.Id);
					}

					// Deletion runs only when both the stored and incoming lists are non-empty, so
					// an empty incoming list never wipes the table. Example: stored A and B,
					// incoming B and C gives B updated, C inserted, A deleted.
					if (dbDogs.Count > 0 && apiDogIds.Count > 0)
					{
						//loop over database dogs and delete if they are not in the api
						foreach (var dbDog in dbDogs)
						{
							if (!apiDogIds.Contains(dbDog.Id))
							{
								_logger.Log(LogEntry.Debug(this, $"Deleting removed dog {dbDog.Id} {dbDog.Name}"));
								transaction.Delete(dbDog);
							}
						}
					}

					// Same rule for monitors: if no incoming dog carries a monitor, no stored
					// monitor is deleted.
					if (dbMonitors.Count > 0 && apiMonitorIds.Count > 0)
					{
						//loop over database monitors and delete if they are not in the api
						foreach (var dbMonitor in dbMonitors)
						{
							if (!apiMonitorIds.Contains(dbMonitor.Id))
							{
								_logger.Log(LogEntry.Debug(this, $"Deleting removed monitor {dbMonitor.Id}"));
								transaction.Delete(dbMonitor);
							}
						}
					}

					_logger.Log(LogEntry.Debug(this, $"End transaction, insert/update/delete explicit dogs"));

				});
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
				await Semaphore.WaitAsync();
				_logger.Log(LogEntry.Debug(this, $"Inserting list of {dogs?.Count} Dogs to local database"));

				var deleteSuccess = false;

				// The delete is a raw SQL statement on the table named after Models.Dog, run
				// outside any transaction.
				if (deleteAllFirst)
				{
					_logger.Log(LogEntry.Debug(this, $"Deleting all Dogs from local database"));
					var deleteQuery = $"DELETE FROM {nameof(Models.Dog)}";
					var deleted = await Connection.ExecuteAsync(deleteQuery);
					_logger.Log(LogEntry.Debug(this, $"Deleting {deleted} Dogs from local database"));
					deleteSuccess = true;
				}

				// deleteSuccess is only set in the branch above, so the insert happens only when
				// deleteAllFirst is true; with false the method logs and writes nothing.
				if (deleteSuccess)
				{
					_logger.Log(LogEntry.Debug(this, $"Inserting list of {dogs?.Count} Dogs into local database"));
					// The second argument asks InsertAllAsync to run the inserts in a transaction.
					var inserted = await Connection.InsertAllAsync(dogs, true);
					_logger.Log(LogEntry.Debug(this, $"Inserted {inserted} Dogs into local database"));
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
			// Only null is rejected, with a plain Exception; Guid.Empty goes on to the lookup.
			if (monitorId == null)
				throw new Exception("MonitorId is null when removing MonitorId from existing Dog");

			try
			{
				await Semaphore.WaitAsync();
				_logger.Log(LogEntry.Debug(this, $"Remove Monitor Id from existing dog given Monitor {monitorId}"));
				var found = await Get(f => f.MonitorId == monitorId);
				if (found != null)
				{
					_logger.Log(LogEntry.Debug(this, $"Dog {found.Name} found in DB for Monitor {monitorId}"));
					// Both the Monitor object and the stored MonitorId of the dog are cleared here.
					found.Monitor = null;
					found.MonitorId = null;
					await Update(found);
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
				await Semaphore.WaitAsync();
				_logger.Log(LogEntry.Debug(this, $"Insert or update Dog with Name/Id {dog.Name}/{dog.Id}"));
				// The existence check goes through GetDogById, which also loads breed and monitor
				// onto the found copy; that copy is discarded and the passed dog is what gets
				// written.
				var found = await GetDogById(dog.Id);
				if (found == null)
				{
					_logger.Log(LogEntry.Debug(this, "Dog " + dog.Name + " not found in DB"));
					// Both timestamps get the same instant only when neither was set; a dog with
					// either one set keeps its values.
					if (dog.CreatedAt == UtcTime.Undefined && dog.LastModified == UtcTime.Undefined)
						dog.LastModified = dog.CreatedAt = _timeNow.UtcNow;
					_logger.Log(LogEntry.Debug(this, "Inserting dog " + dog.Name + " into DB"));
					await Insert(dog);
				}
				else
				{
					_logger.Log(LogEntry.Debug(this, "Dog " + dog.Name + " exists in DB"));
					_logger.Log(LogEntry.Debug(this, "Updating dog " + dog.Name + " in DB"));
					// Updates leave CreatedAt and LastModified exactly as the caller set them.
					await Update(dog);
				}
				_logger.Log(LogEntry.Debug(this, "Dog " + dog.Name + " inserted or updated"));
			}
			finally
			{
				Semaphore.Release();
			}

			return dog;
		}

		public async Task<List<Models.Dog>> GetDirtyDogs()
		{
			// Selects dogs whose IsDirty flag is set; a breed is loaded only when missing, while
			// the monitor load is called for every one.
			var dirtyDogs = await Get<List<Models.Dog>>(d => d.IsDirty);
			foreach (var dog in dirtyDogs)
			{
				if (dog.DogBreed == null)
				{
					await dog.LoadBreedFromBreedId(_breedRepository);
				}
				await dog.LoadMonitorFromMonitorId(_monitorRepository);
			}

			return dirtyDogs;
		}

		/// <summary>
		/// Picks the breed from the preloaded list, falling back to the MixedBreedMedium entry;
		/// dogId is used only in the warning. If neither row is present the result is null.
		/// </summary>
		private Models.DogBreed GetDogBreed(Guid dogId, Guid dogBreedId, List<Models.DogBreed> breeds)
		{
			var breed = breeds.FirstOrDefault(w => w.Id == dogBreedId);
			if (breed == null)
			{
				_logger.Log(LogLevel.Warn, this, "Breed cannot be found for local dog, setting to default breed", dogId, dogBreedId);
				breed = breeds.FirstOrDefault(w => w.Id == DogBreedDTO.MixedBreedMedium.Id);
			}
			return breed;
		}
	}
}
