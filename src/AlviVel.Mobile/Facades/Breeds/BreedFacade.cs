/*
 * Caches dog breeds in a static list shared by every instance. The list is filled from the local
 * database when empty, then refreshed from the API when a connection exists. A non-empty server
 * result replaces both the database rows and the cache; otherwise the local result is kept.
 * Callers receive three mixed-breed fallback entries whenever the cache is empty. Fetch warms the
 * cache in the background, Get, BreedsMatchingAsync and ClearThenGet load on demand, and
 * BreedsMatching never loads.
 */
using AlviVel.Common.Logging;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Connectivity;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using _Mapping = AlviVel.Common.Interfaces.Mapping;

namespace AlviVel.Mobile.Facades.Breeds
{
    public class BreedFacade : IDisposable, IBreedFacade
    {
        /// <summary>
        /// Static, so a load through one instance serves all others; Get returns this list itself,
        /// not a copy.
        /// </summary>
        private static IList<DogBreed> _dogBreeds;
        /// <summary>
        /// Guards assignment in SetDogBreeds and emptying in Clear; reads elsewhere are unlocked.
        /// </summary>
        private static readonly object Lock = new object();
        private readonly ILogger _logger;
        private readonly IAlviVelApiService _service;
        private readonly IAlviVelDatabase _database;
        private readonly IConnectivity _connectivity;
        private readonly IMessenger _messenger;
        private readonly IApplicationState _state;
        private readonly _Mapping.IMap _mapper;

        public BreedFacade()
            : this(AlviVelIoC.Resolve<IAlviVelApiService>(),
                  AlviVelIoC.Resolve<IAlviVelDatabase>(),
                  AlviVelIoC.Resolve<IConnectivity>(),
                  AlviVelIoC.Resolve<ILogger>(),
                  AlviVelIoC.Resolve<IMessenger>(),
                  AlviVelIoC.Resolve<IApplicationState>(),
                  AlviVelIoC.Resolve<_Mapping.IMap>())
        {

        }

        public BreedFacade(IAlviVelApiService service,
            IAlviVelDatabase database,
            IConnectivity connectivity,
            ILogger logger,
            IMessenger messenger,
            IApplicationState state,
            _Mapping.IMap mapper)
        {
            // Throws with no parameter name when any of these six dependencies is null.
            if (service == null
                || database == null
                || connectivity == null
                || logger == null
                || messenger == null
                || state == null)
            { throw new ArgumentNullException(); }

            _logger = logger;
            _service = service;
            _database = database;
            _connectivity = connectivity;
            _messenger = messenger;
            _state = state;
            _mapper = mapper;
        }

        public void Fetch(CancellationTokenSource cts = null)
        {
            // Without a caller source, the token can never be cancelled.
            cts = CheckInstanceCancellationToken(cts);

            // Fire and forget
            if (!HasDogBreedsStored())
            {
                Task.Run(() =>
                {
                    try
                    {
                        // Cancelling the token stops only this wait, not SetDogBreeds itself,
                        // which may still finish and fill the cache. The resulting
                        // OperationCanceledException, or an AggregateException from a failed load,
                        // is logged below.
                        SetDogBreeds().Wait(cts.Token);
                    }
                    catch (Exception e)
                    {
                        _logger.Log(LogEntry.Error(this, LogData.Create(e, "Error when calling Fetch of Dog Breeds")));
                    }
                }, cts.Token);
            }
        }

        public async Task<IList<DogBreed>> ClearThenGet()
        {
            // Empties the shared list in place, so lists previously returned by Get also become
            // empty. SetDogBreeds then sees an empty cache and rereads the database.
            _dogBreeds?.Clear();

            return await SetDogBreeds();
        }

        public async Task<IList<DogBreed>> Get()
        {
            if (HasDogBreedsStored())
                return _dogBreeds;

            return await SetDogBreeds();
        }

        public async Task<IList<DogBreed>> BreedsMatchingAsync(Func<DogBreed, Boolean> predicate)
        {
            // Filters produce a new list, so callers never hold the cache here.
            if (HasDogBreedsStored())
                return _dogBreeds.Where(predicate).ToList();

            return (await SetDogBreeds()).Where(predicate).ToList(); ;
        }

        public IList<DogBreed> BreedsMatching(Func<DogBreed, Boolean> predicate)
        {
            // Never waits on a load: with an empty cache it filters the three fallback breeds
            // instead.
            return (HasDogBreedsStored() ? _dogBreeds : FallbackDogBreeds).Where(predicate).ToList();
        }

        private async Task<IList<DogBreed>> SetDogBreeds()
        {
            // A non-empty cache counts as the local list, so the database is read only when the
            // cache is empty.
            var localDogBreeds = _dogBreeds ?? new List<DogBreed>();

            // If in-memory breeds list empty or null, use database
            if (localDogBreeds == null || !localDogBreeds.Any())
            {
                try
                {
                    // On failure the empty list stays, which still lets the server step run.
                    localDogBreeds = await _database.DogBreedRepository.Get();
                }
                catch (Exception e)
                {
                    _logger.Log(LogEntry.Error(this, LogData.Create(e, "Error when trying to load Dog Breeds from local database")));
                }
            }

            IList<DogBreed> serverDogBreeds = new List<DogBreed>();

            // perform server update if we're connected
            if (_connectivity.IsConnected)
            {
                try
                {
                    serverDogBreeds = await _service.GetBreeds(localDogBreeds);
                    if (serverDogBreeds != null && serverDogBreeds.Any())
                    {
                        // Only a non-empty server answer overwrites the database, so an empty or
                        // failed response keeps stored rows.
                        await _database.DogBreedRepository.DropAndInsertBreeds(serverDogBreeds.ToList());
                    }
                }
                catch (Exception e)
                {
                    _logger.Log(LogEntry.Error(this, LogData.Create(e, "Error when trying to load Dog Breeds list from API Service")));
                }
            }

            lock (Lock)
            {
                // return server breeds if it exists, otherwise the local breeds
                _dogBreeds = (serverDogBreeds != null && serverDogBreeds.Any()) ? serverDogBreeds : localDogBreeds;
            }

            // Fallbacks are returned but not cached. For example, offline with an empty database,
            // _dogBreeds becomes an empty list, this returns three mixed breeds, and
            // HasDogBreedsStored stays false.
            return _dogBreeds != null && _dogBreeds.Any() ? _dogBreeds : FallbackDogBreeds;
        }

        /// <summary>
        /// True when nothing is cached and there is no connection, even though the database may
        /// still hold breeds.
        /// </summary>
        public bool FallbackBreedsOnly => !HasDogBreedsStored() && !_connectivity.IsConnected;

        public bool HasDogBreedsStored() => _dogBreeds != null && _dogBreeds.Any();

        /// <summary>
        /// Builds a new list and maps new objects on each access, so changes to one result do not
        /// carry into later ones.
        /// </summary>
        private IList<DogBreed> FallbackDogBreeds => new List<DogBreed>()
            {
                _mapper.MapTo<DogBreed>(Common.Legacy.DTO.DogBreed.MixedBreedSmall),
                _mapper.MapTo<DogBreed>(Common.Legacy.DTO.DogBreed.MixedBreedMedium),
                _mapper.MapTo<DogBreed>(Common.Legacy.DTO.DogBreed.MixedBreedLarge)
            };

        private static CancellationTokenSource CheckInstanceCancellationToken(
            CancellationTokenSource cts = null) => cts ?? new CancellationTokenSource();

        /// <summary>
        /// The field keeps pointing at the same emptied list rather than null, so the next Get
        /// reloads.
        /// </summary>
        public void Clear()
        {
            lock (Lock)
            {
                var breeds = _dogBreeds;

                breeds?.Clear();
            }
        }

        // The cache is static and its list is the one handed to callers, so disposing one instance
        // leaves it; Clear empties it on purpose.
        public void Dispose() { }
    }
}
