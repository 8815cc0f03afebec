/*
 * Supplies the dog breed list through a static cache shared by every instance, replaced under a
 * static lock. SetDogBreeds fills it from the local database when it is empty, then, if connected,
 * asks the API with the local list and, on a non-empty answer, replaces the database rows and the
 * cache. Get, the async matcher and Fetch load only when the cache is empty, ClearThenGet forces a
 * reload, and the sync matcher never loads. When nothing is cached, three mixed-breed entries are
 * returned instead, built fresh each time and never cached.
 */
using AlviVel.Common.Async;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Logging;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Facades.Breeds
{
	public class BreedFacade : IDisposable, IBreedFacade
	{
        /// <summary>
        /// Static, so every instance and caller sees the same list; null and empty both mean not
        /// loaded.
        /// </summary>
        private static IList<DogBreed> _dogBreeds;

		private static readonly object Lock = new object();

		private readonly ILogger _logger;
		private readonly Interfaces.Connections.API.IAlviVelApiService _service;
		private readonly IAlviVelDatabase _database;
		private readonly Interfaces.Connections.Connectivity.IConnectivity _connectivity;
		private readonly Messaging.IMessenger _messenger;
		private readonly State.IApplicationState _state;
		private readonly IMap _mapper;

		#region Constructors

		/// <summary>
		/// Resolves all seven dependencies from the static service provider and passes them on.
		/// </summary>
		public BreedFacade()
			: this(DependencyInjection.StaticServiceProvider.GetRequiredService<Interfaces.Connections.API.IAlviVelApiService>(),
				  DependencyInjection.StaticServiceProvider.GetRequiredService<IAlviVelDatabase>(),
				  DependencyInjection.StaticServiceProvider.GetRequiredService<Interfaces.Connections.Connectivity.IConnectivity>(),
				  DependencyInjection.StaticServiceProvider.GetRequiredService<ILogger>(),
				  DependencyInjection.StaticServiceProvider.GetRequiredService<Messaging.IMessenger>(),
                  DependencyInjection.StaticServiceProvider.GetRequiredService<State.IApplicationState>(),
                  DependencyInjection.StaticServiceProvider.GetRequiredService<IMap>())
		{ }

		public BreedFacade(Interfaces.Connections.API.IAlviVelApiService service,
						IAlviVelDatabase database,
						Interfaces.Connections.Connectivity.IConnectivity connectivity,
						ILogger logger,
						Messaging.IMessenger messenger,
                        State.IApplicationState state,
                        IMap mapper)
		{
			if (service is null || database is null || connectivity is null || logger is null || messenger is null || state is null)
				throw new ArgumentNullException();

			_logger = logger;

			_service = service;
			_database = database;
			_connectivity = connectivity;
			_messenger = messenger;
			_state = state;
			_mapper = mapper;
		}

		#endregion

		/// <summary>
		/// Returns at once; when nothing is cached, loading runs in the background and any error,
		/// cancellation included, is logged rather than thrown. Without a token source a new one is
		/// made, which nothing else holds and so never cancels.
		/// </summary>
		public void Fetch(CancellationTokenSource cts = null)
		{
			cts = CheckInstanceCancellationToken(cts);

			bool hasBreedsStored = HasDogBreedsStored();
			if (!hasBreedsStored)
			{
				var bgTasks = new BackgroundTasks(_logger);
				bgTasks.StartInBackgroundSync(() => Task.Run(() =>
				{
					try
					{
						SetDogBreeds().Wait(cts.Token);
					}
					catch (Exception ex)
					{
						_logger.Log(LogEntry.Error(this, LogData.Create(ex, "Error when calling Fetch of Dog Breeds")));
					}
				}, cts.Token), $"{nameof(Fetch)}");
			}
		}

		/// <summary>
		/// Emptying the cached list in place makes SetDogBreeds read the database again before
		/// asking the API, and lists earlier returned by Get become empty too.
		/// </summary>
		public async Task<IList<DogBreed>> ClearThenGet()
		{
			_dogBreeds?.Clear();

			return await SetDogBreeds();
		}

		/// <summary>
		/// Returns the cached list itself when present, otherwise loads; the result is never empty,
		/// since an empty load gives the three fallback breeds.
		/// </summary>
		public async Task<IList<DogBreed>> Get()
		{
			if (HasDogBreedsStored())
				return _dogBreeds;

			return await SetDogBreeds();

		}

        /// <summary>
        /// Filters into a new list, so callers can change the result without touching the cache;
        /// loads first when nothing is cached.
        /// </summary>
        public async Task<IList<DogBreed>> BreedsMatchingAsync(Func<DogBreed, bool> predicate)
        {
            IList<DogBreed> dogBreeds;

            if (HasDogBreedsStored())
            {
                dogBreeds = _dogBreeds;
            }
            else
            {
                dogBreeds = await SetDogBreeds();
            }

            return dogBreeds.Where(predicate).ToList();
        }

        /// <summary>
        /// Never waits for loading: with an empty cache it filters the three fallback breeds, so a
        /// predicate matching everything returns 3 items even if the database holds more.
        /// </summary>
        public IList<DogBreed> BreedsMatching(Func<DogBreed, bool> predicate)
        {
            IList<DogBreed> dogBreeds;

            if (HasDogBreedsStored())
            {
                dogBreeds = _dogBreeds;
            }
            else
            {
                dogBreeds = FallbackDogBreeds;
            }

            return dogBreeds.Where(predicate).ToList();
        }

        /// <summary>
        /// Example: with an empty cache, a database holding 120 breeds and no connection, the cache
        /// becomes those 120 and they are returned; online with an empty API answer, the result is
        /// the same and the database is left as is.
        /// </summary>
        private async Task<IList<DogBreed>> SetDogBreeds()
		{
			IList<DogBreed> localDogBreeds = _dogBreeds ?? new List<DogBreed>();

            // A database failure is logged and leaves the empty list, so the API is still tried.
            if (localDogBreeds is null || !localDogBreeds.Any())
            {
                try
                {
                    localDogBreeds = await _database.DogBreedRepository.Get();
                }
                catch (Exception local)
                {
                    _logger.Log(LogEntry.Error(this, LogData.Create(local, $"Error when trying to load Dog Breeds from local database")));
                }
            }

			IList<DogBreed> serverDogBreeds = new List<DogBreed>();

			if (_connectivity.IsConnected)
			{
				try
				{
					serverDogBreeds = await _service.GetBreeds(localDogBreeds);

					// Only a non-empty answer replaces the stored breeds, so an empty reply cannot
					// wipe the database.
					if (serverDogBreeds != null && serverDogBreeds.Any())
					{
						await _database.DogBreedRepository.DropAndInsertBreeds(serverDogBreeds.ToList());
					}


				}
				catch (Exception remote)
				{
					// If the API answered but the database write failed, serverDogBreeds already
					// holds the answer and still becomes the cache below.
					_logger.Log(LogEntry.Error(this, LogData.Create(remote, $"Error when trying to load Dog Breeds list from API Service")));
				}
			}

			// Set the internal property
			lock (Lock)
			{
                // Server breeds win when non-empty; otherwise the local ones are kept, even if
                // they are empty.
                _dogBreeds = serverDogBreeds != null && serverDogBreeds.Any() ? serverDogBreeds : localDogBreeds;
            }

			// The fallback is returned but not cached, so HasDogBreedsStored stays false and the
			// next call tries to load again.
			return _dogBreeds != null && _dogBreeds.Any() ? _dogBreeds : FallbackDogBreeds;
		}

		/// <summary>
		/// True when nothing is cached and there is no connection, so a load can only use the
		/// database or the fallback.
		/// </summary>
		public bool FallbackBreedsOnly => !HasDogBreedsStored() && !_connectivity.IsConnected;

		public bool HasDogBreedsStored() => _dogBreeds != null && _dogBreeds.Any();

		/// <summary>
		/// Always returns basic breeds for mixed dogs
		/// </summary>
		private IList<DogBreed> FallbackDogBreeds => new List<DogBreed>
		{
			_mapper.MapTo<DogBreed>(AlviVel.Common.Legacy.DTO.DogBreed.MixedBreedSmall),
			_mapper.MapTo<DogBreed>(AlviVel.Common.Legacy.DTO.DogBreed.MixedBreedMedium),
			_mapper.MapTo<DogBreed>(AlviVel.Common.Legacy.DTO.DogBreed.MixedBreedLarge)
		};

		private static CancellationTokenSource CheckInstanceCancellationToken(CancellationTokenSource cts = null) => cts ?? new CancellationTokenSource();

		/// <summary>
		/// Empties the shared list in place under the lock rather than replacing it, so every
		/// instance sees no breeds and the next Get reloads.
		/// </summary>
		public void Clear()
		{
			lock (Lock)
			{
				_dogBreeds?.Clear();
			}
		}

		public void Dispose()
		{
			// The cache is static and its list is the one handed to callers, so disposing one
			// instance leaves it; Clear empties it on purpose.
		}
	}
}
