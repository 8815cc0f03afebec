/*
 * Gives the app one place to read and refresh a user's dogs by combining the local database with
 * the remote API. Reads go to the local dog repository, sorted newest first by CreatedAt. A
 * refresh pulls the server list under an async lock, merges it with local copies (keeping dirty or
 * newer local records), writes back only when something changed, and fills in any missing IANA
 * time zone. Fetch runs that refresh in the background with a timeout and a flag that skips
 * overlapping runs, a completed refresh raises both DogsFetched events, and SaveDog takes the same
 * lock so a save and a merge never run at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using Nito.AsyncEx;
using AlviVel.Common.Async;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Maybe;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Interfaces.Facades;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.State;
using AlviVel.Mobile.Utilities.ResultTypes;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using AlviVel.Sdk;
using AlviVel.Sdk.Extensions;

namespace AlviVel.Mobile.UI.Facades.Dogs
{
    public class DogFacade : IDogFacade
    {
        private readonly IAlviVelApiService _service;
        private readonly IAlviVelDatabase _database;
        private readonly IConnectivity _connectivity;
        private readonly IApplicationState _state;
        private readonly ITimeZoneProvider _timeZoneProvider;
        private readonly ITimeNow _timeNow;
        private readonly ILogger _logger;
        private readonly IMessenger _messenger;
        private readonly IValvoLiodk _sdk;
        private readonly IMap _mapper;

        /// <summary>
        /// Held by GetValidatedDogsFromRemote and SaveDog. AsyncLock is not reentrant, so code
        /// running while it is held must not call either of them again.
        /// </summary>
        private readonly AsyncLock _lock = new AsyncLock();

        public event EventHandler<DogsFetchedEventArgs> DogsFetched;
        public event DogsFetchedEventHandler DogsFetchedDelegateHandler;

        /// <summary>
        /// Replaced on every Fetch call, so Dispose cancels only the token of the most recent
        /// Fetch.
        /// </summary>
        private CancellationTokenSource _cts;
        /// <summary>
        /// Set inside the background task so that a Fetch started while another refresh is running
        /// returns at once instead of queueing a second refresh.
        /// </summary>
        private bool _isFetching;

        public DogFacade(IAlviVelApiService service, IAlviVelDatabase database, IConnectivity connectivity,
            IApplicationState state, ILogger logger, ITimeZoneProvider timeZoneProvider, ITimeNow timeNow,
            IMessenger messenger, IValvoLiodk sdk, IMap mapper)
        {
            // Any null among the checked dependencies throws before a single field is assigned.
            if (service == null || database == null || 
                connectivity == null || timeNow == null 
                || state == null      || logger == null 
                || timeZoneProvider == null || messenger == null
            ) throw new ArgumentNullException();

            _service = service;
            _database = database;
            _connectivity = connectivity;
            _state = state;
            _logger = logger;
            _timeZoneProvider = timeZoneProvider;
            _timeNow = timeNow;
            _messenger = messenger;
            _sdk = sdk;
            _mapper = mapper;
        }

        List<Dog> SortDogList(List<Dog> dogs)
        {
            // OrderBy is stable and Reverse flips the whole list, so the newest CreatedAt comes
            // first and ties end up in reverse input order. For example, A(1), B(2), C(2) sorts to
            // A, B, C and then becomes C, B, A.
            return dogs.OrderBy(dog => dog.CreatedAt).Reverse().ToList();
        }
        
        public async Task<List<Dog>> Get()
        {
            // The result is read before Fetch is awaited, so it reflects local data as it was
            // before this call's refresh.
            var result = new List<Dog>();
            try
            {
                // If the local read throws, the caller gets the empty list created above.
                result = await GetFromLocal();
            }
            catch (Exception ex)
            {
                _logger?.Log(LogEntry.Error(this,
                    LogData.Create(ex, $"Error trying to Get list of dogs from local database for User {_state?.UserId}")));
            }

            try
            {
                // A failed refresh is logged only as a warning and never changes the returned
                // list.
                await Fetch();
            }
            catch (Exception ex)
            {
                _logger?.Log(LogEntry.Warn(this, LogData.Create(ex,
                    $"Error when trying to Fetch list of dogs from server for User {_state?.UserId}")));
            }

            return result;
        }

        /// <summary>
        /// Returns null both when no dog matches and when the local read throws, because the error
        /// is logged and not rethrown.
        /// </summary>
        public async Task<Models.Dog> GetDogForMonitorIdFromLocal(Guid monitorId)
        {
            Models.Dog result = null;
            try
            {
                var dogs = await GetFromLocal();
                // Compares against the dog's MonitorId.
                if (dogs?.Count > 0) result = dogs.FirstOrDefault(f => f.MonitorId == monitorId);
            }
            catch (Exception ex)
            {
                TryLogEx(ex, $"Error trying to Get dog for monitorId {monitorId} from local database for User {_state?.UserId}");
            }

            return result;
        }

        public async Task<Maybe<List<Dog>>> GetAndStoreFromRemote()
        {
            // When offline, returns Nothing without raising either event.
            if (!_connectivity.IsConnected) return Maybe<List<Dog>>.Nothing;
            List<Dog> result = await GetValidatedDogsFromRemote();
            // Both events fire even when the server returned no dogs, carrying an empty list. An
            // exception from the merge skips the events and reaches the caller.
            DogsFetched?.Invoke(this, new DogsFetchedEventArgs(result));
            DogsFetchedDelegateHandler?.Invoke(new DogsFetchedEventArgs(result));
            return result.ToMaybe();
        }

        public async Task<List<Dog>> GetFromLocal()
        {
            return await GetFromLocal(true);
        }

        public async Task<List<Dog>> GetFromLocal(bool sort)
        {
            // A null result from the repository becomes an empty list, so callers never receive
            // null.
            var localDogs = await _database.DogRepository.GetDogs() ?? new List<Dog>();
            if (sort) localDogs = SortDogList(localDogs);
            return localDogs;
        }

        public async Task<Dog> GetDogByIdFromLocal(Guid dogId)
        {
            // Skips sorting because only a single match is needed.
            return (await GetFromLocal(false))
                .FirstOrDefault(d => d.Id == dogId);
        }

        public async Task Fetch(CancellationTokenSource cts = null)
        {
            // Without a caller token, the wait below gives up after 45 seconds.
            _cts = cts ?? new CancellationTokenSource(TimeSpan.FromSeconds(45));
            var backGroundTask = new BackgroundTasks(_logger);

            await backGroundTask.StartInBackground(() => Task.Run(() =>
            {
                // Lets an overlapping call do nothing while a refresh is already in progress.
                if (_isFetching) return;
                _isFetching = true;
                try
                {
                    // Task.Wait with a token cancels only the wait, not the refresh itself. Errors
                    // from the refresh arrive wrapped in AggregateException and are logged, while
                    // a cancelled or timed-out wait is dropped without logging.
                    GetAndStoreFromRemote().Wait(_cts.Token);
                }
                catch (Exception ex)
                {
                    if (!(ex is OperationCanceledException))
                        TryLogEx(ex, $"Error when trying to fetch Dogs from remote");
                }
                finally
                {
                    // Cleared even after an error or timeout so the next Fetch can run.
                    _isFetching = false;
                }
            }), "Fetch");
        }

        /// <summary>
        /// Never throws. A timeout or any other failure is logged and turns into Nothing.
        /// </summary>
        public async Task<Maybe<List<Dog>>> FetchDogs(int numberOfSecondsForTimeout)
        {
            try
            {
                return await GetAndStoreFromRemote()
                    .TimeoutAfter(TimeSpan.FromSeconds(numberOfSecondsForTimeout));
            }
            catch (TimeoutException tex)
            {
                TryLogEx(tex, $"Timeout when trying to fetch dogs from remote for membership sync");
            }
            catch (Exception ex)
            {
                TryLogEx(ex, $"Error when trying to fetch Dogs from remote");
            }
            return Maybe<List<Dog>>.Nothing;
        }

        /// <summary>
        /// Resolves the IEEE address through the local monitor table, then matches a dog by that
        /// monitor's Id. An unknown address gives null, and errors are logged and rethrown, unlike
        /// GetDogForMonitorIdFromLocal.
        /// </summary>
        public async Task<Dog> GetDogForMonitorFromLocal(string ieeeAddress)
        {
            try
            {
                var foundMonitor = await _database.MonitorRepository.GetMonitorByIeee(ieeeAddress);
                if (foundMonitor != null)
                {
                    var dogs = await GetFromLocal();
                    return dogs.FirstOrDefault(f => f.MonitorId == foundMonitor.Id);
                }
                else
                {
                    _logger.Log(LogEntry.Debug(this, $"No local monitor found for IeeeAddress {ieeeAddress}"));
                }
            }
            catch (Exception ex)
            {
                TryLogEx(ex, $"Error when loading local Dog for Monitor IEEE address: {ieeeAddress}");
                throw;
            }
            return null;
        }

        /// <summary>
        /// The monitor is still resolved locally, but the dog list comes from a full remote merge,
        /// so this call takes the lock and may write to the database.
        /// </summary>
        public async Task<Dog> GetDogForMonitorFromRemote(string ieeeAddress)
        {
            try
            {
                var foundMonitor = await _database.MonitorRepository.GetMonitorByIeee(ieeeAddress);
                if (foundMonitor != null)
                {
                    var dogs = await GetValidatedDogsFromRemote();
                    return dogs.FirstOrDefault(f => f.MonitorId == foundMonitor.Id);
                }
                else
                {
                    _logger.Log(LogEntry.Debug(this, $"No local monitor found for IeeeAddress {ieeeAddress}"));
                }
            }
            catch (Exception ex)
            {
                TryLogEx(ex, $"Error when loading local Dog for Monitor IEEE address: {ieeeAddress}");
                throw;
            }
            return null;
        }

        public async Task<Dog> GetDogForMonitorFromLocal(Guid monitorId)
        {
            try
            {
                var dogs = await GetFromLocal();
                return dogs.FirstOrDefault(f => f.MonitorId == monitorId);
            }
            catch (Exception ex)
            {
                TryLogEx(ex, $"Error when loading local Dog for Monitor Id: {monitorId}");
                throw;
            }
        }

        /// <summary>
        /// Runs a full remote merge and rethrows any failure after logging it.
        /// </summary>
        public async Task<Dog> GetDogForMonitorFromRemote(Guid monitorId)
        {
            try
            {
                var dogs = await GetValidatedDogsFromRemote();
                return dogs.FirstOrDefault(f => f.MonitorId == monitorId);
            }
            catch (Exception ex)
            {
                TryLogEx(ex, $"Error when loading remote Dog for Monitor: {monitorId}");
                throw;
            }
        }

        private async Task<List<Dog>> GetValidatedDogsFromRemote()
        {
            // The lock covers the whole merge, including database writes and time-zone fixes, so a
            // concurrent SaveDog waits until the merge finishes.
            using (await _lock.LockAsync())
            {
                
                //Monitors need to be pulled from server because during Inserts the Server ignores the Monitor associated with the dog.
                var dogs = new List<Dog>();

                var remoteDogs = await _service.GetDogs(_state.UserId);
                //if successfully loaded remote dogs, validate them and return them
                if (remoteDogs == null || remoteDogs.Count == 0) return dogs;

                var localDogs = await GetFromLocal();
                // Sorting the remote list first keeps the merged result newest first.
                remoteDogs = SortDogList(remoteDogs) ?? new List<Dog>();

                bool changed = false;
                foreach (var remoteDog in remoteDogs)
                {
                    var foundDog = localDogs?.FirstOrDefault(f => f.Id == remoteDog.Id);
                    //Don't check local monitors because they all have new IDs and hence won't be found, we'll just overwrite all.
                    if (foundDog == null)
                    {
                        dogs.Add(remoteDog);
                        changed = true;
                    }
                    else if (foundDog.IsDirty || foundDog.ServerModified > remoteDog.ServerModified)
                    {
                        //dirty or local dog is newer
                        if (remoteDog.IdealWeightSetAtDate != Date.Undefined && foundDog.IdealWeightSetAtDate == null)
                        {
                            foundDog.IdealWeightSetAtDate = remoteDog.IdealWeightSetAtDate;
                            foundDog.IdealWeightKg = remoteDog.IdealWeightKg;
                            foundDog.ProportionalWeeklyChange = remoteDog.ProportionalWeeklyChange;
                            foundDog.InitialWeightKg = remoteDog.InitialWeightKg;
                        }
                        dogs.Add(foundDog);
                    }
                    else
                    {
                        // With equal timestamps and no local edits the server copy wins, so the
                        // merged list is written whenever any dog falls into this branch.
                        dogs.Add(remoteDog);
                        changed = true;
                    }
                }

                //HACK: we need to ensure that local stored fields are properly persisted/updated when storing 
                try
                {
                    // Local monitors are read to carry over values the server does not hold. If
                    // this step fails, a warning is logged and the merge goes on without them.
                    var localMonitors = await _database.MonitorRepository.Get();
                    dogs = EnsureLocalFieldsArePreserved(dogs, localDogs, localMonitors);
                }
                catch (Exception ex)
                {
                    _logger.Log(LogLevel.Warn, this, ex);
                }

                if (changed)
                {
                    // The write includes the local-preferred dogs as well, because the entire
                    // merged list is passed in.
                    await _database.DogRepository.InsertDogsAndMonitors(dogs);
                }

                // Runs after the write, and each dog it fixes is stored on its own.
                dogs = await EnsureDogsHaveIanaTimeZone(dogs);

                return dogs;
            }
        }

        public async Task<ResultOrDefault<Dog>> SaveDog(Dog dog)
        {
            using (await _lock.LockAsync())
            {
                Dog result = null;
                try
                {
                    result = await _service.SaveDog(_state.UserId, dog);
                    // When the server returns null, the dog passed in is stored locally instead.
                    await _database.DogRepository.InsertOrUpdateDog(result ?? dog);
                }
                catch (Exception ex)
                {
                    _logger.Log(LogEntry.Error(this, LogData.Create(ex, $"Error updating dog with updated monitor.")));
                }

                // Reports success even when an exception was logged, wrapping the server's dog or
                // null.
                return ResultOrDefault<Dog>.Successful(result);
            }
        }
        
        /// <summary>
        /// Make sure dogs coming from remote api have an Iana TimeZone setting, if not set them and update the api
        /// </summary>
        /// <param name="dogsWithMonitors"></param>
        /// <returns></returns>
        private async Task<List<Dog>> EnsureDogsHaveIanaTimeZone(List<Dog> dogsWithMonitors)
        {
            var ianaDogsWithMonitors = new List<Dog>();
            bool notifyMessenger = false;
            Dog tempDog = null;
            // CheckAndUpdateDogTimeZone changes the same Dog object, so the incoming list carries
            // the updates.
            foreach (var dog in dogsWithMonitors)
            {
                tempDog = dog;
                try
                {
                    var checkResult = await CheckAndUpdateDogTimeZone(tempDog);
                    if (checkResult.Dog == null) throw new Exception("Dog returned from CheckAndUpdateDogTimeZone is null");
                    if (checkResult.DidUpdateFromNullToValidIana) notifyMessenger = true;
                    tempDog = checkResult.Dog;
                }
                catch (Exception ex)
                {
                    _logger.Log(LogLevel.Warn, this,
                        LogData.Create(ex,
                            "Error checking/updating Iana TimeZone for dog {validatedDog.Id}", tempDog));
                }

                ianaDogsWithMonitors.Add(tempDog);
            }
            // One message is sent after the loop if any dog was updated, and it carries the last
            // dog processed.
            if(notifyMessenger) _messenger.Send(new DogProfileMessage(tempDog, DogProfileMessage.Status.NOT_SET, false), null);
            return dogsWithMonitors;
        }
        
        /// <summary>
        /// A null or empty name counts as missing and is replaced by the device's local zone.
        /// </summary>
        private async Task<IanaDogResult> CheckAndUpdateDogTimeZone(Dog dog)
        {
            if (!string.IsNullOrEmpty(dog.IanaTimeZoneName))
            {
                _logger.Log(LogLevel.Debug, this,
                    $"Dog {dog.Name}/{dog.Id} already has IanaTimeZone {dog.IanaTimeZoneName}", dog);
                return new IanaDogResult
                {
                    DidUpdateFromNullToValidIana = false,
                    Dog = dog
                };
            }
            else
            {
                _logger.Log(LogLevel.Debug, this,
                    $"Dog {dog.Name}/{dog.Id} has NULL IanaTimeZone setting to {_timeZoneProvider.LocalTimeZoneIdentifier}",
                    dog);
                dog.IanaTimeZoneName = _timeZoneProvider.LocalTimeZoneIdentifier;
                dog.LastModified = _timeNow.UtcNow;
                // Marking the dog dirty makes the next merge prefer this local copy over the
                // server's, so the new zone is not overwritten before it is uploaded.
                dog.IsDirty = true;

                // Saved right away, independent of the merge's own write.
                await _database.DogRepository.InsertOrUpdateDog(dog);

                if (_timeZoneProvider.DidFallback)
                    _logger.Log(LogLevel.Info, this,
                        $"TimeZoneProvider returned the fallback value for platform",
                        dog);

                _logger.Log(LogLevel.Debug, this,
                    $"Dog {dog.Name}/{dog.Id} record updated locally and will be updated on next run of Background Uploader",
                    dog);
                return new IanaDogResult {DidUpdateFromNullToValidIana = true, Dog = dog};
            }
        }

        /// <summary>
        /// Changes the dogs in place and returns the list it was given.
        /// </summary>
        private List<Dog> EnsureLocalFieldsArePreserved(List<Dog> dogs, List<Dog> localDogs, List<Models.Monitor> localMonitors)
        {
            List<Dog> newDogs = new List<Dog>();
            foreach (var dog in dogs)
            {
                var foundLocalDog = localDogs?.FirstOrDefault(f => f.Id == dog.Id);
                if (foundLocalDog != null)
                {
                    dog.SettingsChanged = foundLocalDog.SettingsChanged; //ensure that local 'Settings Changed' flag is maintained. Otherwise, this overwrites the local setting with the default from the incoming value (of false) and then we never trigger uploads
                    if (dog.Monitor != null)
                    {
                        //we reconstruct the monitor from the Dog, which does not have it's 'local' state values preserved
                        var foundLocalMonitor = localMonitors?.FirstOrDefault(f => f.Id == dog.Monitor.Id);
                        // A ModelVersion of 0 is treated as unset and never copied over the
                        // incoming value.
                        if (foundLocalMonitor != null && foundLocalMonitor.ModelVersion != 0) dog.Monitor.ModelVersion = foundLocalMonitor.ModelVersion;
                    }
                }
                newDogs.Add(dog);
            }

            return dogs;
        }

        /// <summary>
        /// Cancels only the wait of the latest Fetch. A refresh that has already started still runs
        /// to completion.
        /// </summary>
        public void Dispose()
        {
            _cts?.Cancel();
            _cts?.Dispose();
        }
        
        /// <summary>
        /// Always logs at Error level, adding the message only when one is given.
        /// </summary>
        void TryLogEx(Exception ex, string message = null) =>
            _logger.Log(message == null
                ? LogEntry.Error(this, LogData.Create(ex))
                : LogEntry.Error(this, LogData.Create(ex, message)));

        /// <summary>
        /// Pairs the dog with whether its time zone was filled in, which decides whether the
        /// messenger is notified.
        /// </summary>
        struct IanaDogResult
        {
            public Dog Dog { get; set; }
            public bool DidUpdateFromNullToValidIana { get; set; }
        }
    }
}
