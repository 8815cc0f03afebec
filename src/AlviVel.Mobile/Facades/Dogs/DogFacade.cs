/*
 * Supplies a user's dog records by merging the local database with the server copy. Get returns
 * the stored list at once and calls Fetch, which runs GetAndStoreFromRemote on the thread pool
 * with a timeout and then raises both DogsFetched events. Under an AsyncLock,
 * GetValidatedDogsFromRemote merges server and local dogs, keeps values that only live locally,
 * and writes to the database when a server record was taken. It then fills any missing IANA time
 * zone. SaveDog takes the same lock, so a save and a merge never run interleaved, and Dispose
 * cancels the token source of the latest Fetch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Nito.AsyncEx;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models;
using MonitorModelVersion = AlviVel.Common.Shared.Enums.MonitorModelVersion;
using AlviVel.Mobile.ResultTypes;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Connectivity;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Services.TimeZoneProvider;
using AlviVel.Mobile.IoC;

namespace AlviVel.Mobile.Facades.Dogs
{
    using Monitor = AlviVel.Mobile.Models.Monitor;
    public class DogFacade : IDogFacade
    {
        /// <summary>
        /// Collaborators come from the constructor, which rejects any null, so the members use them
        /// without null checks.
        /// </summary>
        readonly IAlviVelApiService _service;
        readonly IAlviVelDatabase _database;
        readonly IConnectivity _connectivity;
        readonly IApplicationState _state;
        readonly ITimeZoneProvider _timeZoneProvider;
        readonly ITimeNow _timeNow;
        readonly ILogger _logger;
        readonly IMessenger _messenger;

        /// <summary>
        /// Both events carry the same merged list after each connected remote fetch, one in
        /// standard EventHandler form and one as a plain delegate.
        /// </summary>
        public event EventHandler<DogsFetchedEventArgs> DogsFetched;

        public event DogsFetchedEventHandler DogsFetchedDelegateHandler;

        /// <summary>
        /// Resolves every dependency from AlviVelIoC, passing them in the order the main
        /// constructor declares: logger comes before timeZoneProvider.
        /// </summary>
        public DogFacade() : this(
            AlviVelIoC.Resolve<IAlviVelApiService>(),
            AlviVelIoC.Resolve<IAlviVelDatabase>(),
            AlviVelIoC.Resolve<IConnectivity>(),
            AlviVelIoC.Resolve<IApplicationState>(),
            AlviVelIoC.Resolve<ILogger>(),
            AlviVelIoC.Resolve<ITimeZoneProvider>(),
            AlviVelIoC.Resolve<ITimeNow>(),
            AlviVelIoC.Resolve<IMessenger>() 
        )
        {
        }

        /// <summary>
        /// Holds the token source of the most recent Fetch call, replaced on each call; Dispose
        /// cancels and disposes whichever one is current.
        /// </summary>
        CancellationTokenSource _cts;
        /// <summary>
        /// Serialises GetValidatedDogsFromRemote and SaveDog so their server and database steps do
        /// not overlap.
        /// </summary>
        readonly AsyncLock _lock = new AsyncLock();
        /// <summary>
        /// Set inside the background task of Fetch so that a fetch started while another is running
        /// returns without doing work.
        /// </summary>
        bool _isFetching;

        public DogFacade(
            IAlviVelApiService service,
            IAlviVelDatabase database,
            IConnectivity connectivity,
            IApplicationState state,
            ILogger logger,
            ITimeZoneProvider timeZoneProvider,
            ITimeNow timeNow,
            IMessenger messenger
            )
        {
            // Any single null argument fails construction with an ArgumentNullException that names
            // no parameter.
            if (service == null || database == null || connectivity == null || timeNow == null ||
                state == null || logger == null || timeZoneProvider == null || messenger == null)
                throw new ArgumentNullException();

            _service = service;
            _database = database;
            _connectivity = connectivity;
            _state = state;
            _logger = logger;
            _timeZoneProvider = timeZoneProvider;
            _timeNow = timeNow;
            _messenger = messenger;
        }

        /// <summary>
        /// Orders newest first. OrderBy is stable and Reverse then flips it, so CreatedAt values 1,
        /// 3, 2 come out as 3, 2, 1, and dogs with equal CreatedAt appear in the reverse of their
        /// input order.
        /// </summary>
        List<Dog> SortDogList(List<Dog> dogs)
        {
            return dogs.OrderBy(dog => dog.CreatedAt).Reverse().ToList();
        }

        /// <summary>
        /// A failed local read yields an empty list rather than an exception. Fetch is not awaited,
        /// so fresher data reaches callers only through the events.
        /// </summary>
        public async Task<List<Dog>> Get()
        {
            var result = new List<Dog>();

            try
            {
                result = await GetFromLocal();
            }
            catch (Exception ex)
            {
                _logger?.Log(LogEntry.Error(this, LogData.Create(ex, $"Error trying to Get list of dogs from local database for User {_state?.UserId}")));
            }

            try
            {
                // Fetch returns as soon as the task is queued and handles its own failures inside
                // the task, so this catch sees only errors raised while starting it.
                Fetch();
            }
            catch (Exception ex)
            {
                _logger?.Log(LogEntry.Warn(this, LogData.Create(ex, $"Error when trying to Fetch list of dogs from server for User {_state?.UserId}")));
            };

            return result;
        }

        /// <summary>
        /// Returns null when there are no local dogs or none points at the monitor. Errors are
        /// logged and swallowed here, whereas GetDogForMonitorFromLocal(Guid) rethrows them.
        /// </summary>
        public async Task<Dog> GetDogForMonitorIdFromLocal(Guid monitorId)
        {
            Dog result = null;
            try
            {
                var dogs = await GetFromLocal();
                if (dogs?.Count > 0)
                {
                    // This compares the dog MonitorId with the monitor id.
                    result = dogs.FirstOrDefault(f => f.MonitorId == monitorId);
                }
            }
            catch (Exception ex)
            {
                TryLogEx(ex, $"Error trying to Get dog for monitorId {monitorId} from local database for User {_state?.UserId}");
            }

            return result;
        }

        /// <summary>
        /// When offline it returns an empty list and raises no event. When online, both events fire
        /// even if the merged list is empty.
        /// </summary>
        public async Task<List<Dog>> GetAndStoreFromRemote()
        {
            var dogs = new List<Dog>();

            if (_connectivity.IsConnected)
            {
                dogs = await GetValidatedDogsFromRemote();
                // The handlers run on the calling thread, which for Fetch is a thread-pool thread.
                DogsFetched?.Invoke(this, new DogsFetchedEventArgs(dogs));
                DogsFetchedDelegateHandler?.Invoke(new DogsFetchedEventArgs(dogs));
            }

            return dogs;
        }

        public async Task<List<Dog>> GetFromLocal()
        {
            return await GetFromLocal(true);
        }

        /// <summary>
        /// A null from the repository becomes an empty list, so callers can run LINQ over the
        /// result without a check.
        /// </summary>
        public async Task<List<Dog>> GetFromLocal(bool sort)
        {
            var dogs = await _database.DogRepository.GetDogs() ?? new List<Dog>();

            if (sort)
            {
                dogs = SortDogList(dogs);
            }

            return dogs;
        }

        /// <summary>
        /// Skips sorting because the result is only searched by Id.
        /// </summary>
        public async Task<Dog> GetDogByIdFromLocal(Guid dogId)
        {
            var dogs = await GetFromLocal(false);
            return dogs.FirstOrDefault(d => d.Id == dogId);
        }

        /// <summary>
        /// The caller's token source is used if given; otherwise a new one cancels after 45
        /// seconds.
        /// </summary>
        public void Fetch(CancellationTokenSource cts = null)
        {
            _cts = cts ?? new CancellationTokenSource(TimeSpan.FromSeconds(45)); // Timeout for trying to fetch dogs from remote.

            // The _isFetching check runs inside the task, so the token source above is replaced
            // even when this call then does nothing.
            Task.Run(() => {
                if (_isFetching)
                    return;

                _isFetching = true;

                try
                {
                    // The token only cancels the wait. Wait throws OperationCanceledException on
                    // timeout, while the GetAndStoreFromRemote call receives no token.
                    GetAndStoreFromRemote().Wait(_cts.Token);
                }
                catch (Exception ex)
                {
                    // Failures from Wait arrive wrapped in AggregateException and are logged. A
                    // timeout or cancellation ends quietly.
                    if (!(ex is OperationCanceledException))
                    {
                        TryLogEx(ex, "Error when trying to fetch Dogs from remote");
                    }
                }
                finally
                {
                    // Cleared on success, failure and timeout alike, so a later Fetch can start.
                    _isFetching = false;
                }
            });

        }

        /// <summary>
        /// The monitor is found in the local database by its IEEE address, then matched to a dog by
        /// MonitorId. The result is null when either lookup finds nothing, and errors are logged
        /// and rethrown.
        /// </summary>
        public async Task<Dog> GetDogForMonitorFromLocal(string ieeeAddress)
        {
            Dog result = null;

            try
            {
                var foundMonitor = await _database.MonitorRepository.GetMonitorByIeee(ieeeAddress);

                if (foundMonitor != null)
                {
                    var dogs = await GetFromLocal();
                    result = dogs.FirstOrDefault(f => f.MonitorId == foundMonitor.Id);
                }
                else
                {
                    _logger.Log(LogEntry.Debug(this, "No local monitor found for IeeeAddress " + ieeeAddress));
                }
            }
            catch (Exception ex)
            {
                TryLogEx(ex, "Error when loading local Dog for Monitor IEEE address: " + ieeeAddress);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Only the monitor lookup is local. The dogs come through the full server merge, which
        /// takes the lock and may write the database, but this path raises no DogsFetched event.
        /// </summary>
        public async Task<Dog> GetDogForMonitorFromRemote(string ieeeAddress)
        {
            Dog result = null;

            try
            {
                var foundMonitor = await _database.MonitorRepository.GetMonitorByIeee(ieeeAddress);

                if (foundMonitor != null)
                {
                    var dogs = await GetValidatedDogsFromRemote();
                    result = dogs.FirstOrDefault(f => f.MonitorId == foundMonitor.Id);
                }
                else
                {
                    _logger.Log(LogEntry.Debug(this, "No local monitor found for IeeeAddress " + ieeeAddress));
                }
            }
            catch (Exception ex)
            {
                TryLogEx(ex, "Error when loading local Dog for Monitor IEEE address: " + ieeeAddress);
                throw;
            }

            return result;
        }

        public async Task<Dog> GetDogForMonitorFromLocal(Guid monitorId)
        {
            Dog result = null;

            try
            {
                var dogs = await GetFromLocal();
                result  = dogs.FirstOrDefault(f => f.MonitorId == monitorId);
            }
            catch (Exception ex)
            {
                TryLogEx(ex, $"Error when loading local Dog for Monitor Id: {monitorId}");
                throw;
            }

            return result;
        }

        /// <summary>
        /// Does not check connectivity first, so an offline call surfaces the service's exception
        /// to the caller after it is logged.
        /// </summary>
        public async Task<Dog> GetDogForMonitorFromRemote(Guid monitorId)
        {
            Dog result;
            try
            {
                var dogs = await GetValidatedDogsFromRemote();
                result = dogs.FirstOrDefault(f => f.MonitorId == monitorId);
            }
            catch (Exception ex)
            {
                TryLogEx(ex, $"Error when loading remote Dog for Monitor: {monitorId}");
                throw;
            }
            return result;
        }

        async Task<List<Dog>> GetValidatedDogsFromRemote()
        {
            // The lock is held across the server call, the local read, and all writes below.
            using (await _lock.LockAsync())
            {
                var dogs = new List<Dog>();
                var remoteDogs = await _service.GetDogs(_state.UserId);

                // An empty or null server answer returns an empty list without touching the
                // database, so local records are left as they are.
                if (remoteDogs == null || remoteDogs.Count == 0)
                    return dogs;

                var localDogs = await GetFromLocal();
                // Sorted newest first so the merged list keeps the order GetFromLocal gives.
                remoteDogs = SortDogList(remoteDogs) ?? new List<Dog>();

                var changed = false;

                foreach (Dog remoteDog in remoteDogs)
                {
                    Dog localDog = localDogs?.FirstOrDefault(f => f.Id == remoteDog.Id);

                    // A server dog with no local row by that Id is new to this device and marks
                    // the set as changed.
                    if (localDog == null)
                    {
                        //No dog record locally, add dog from server.
                        dogs.Add(remoteDog);
                        changed = true;
                    }
                    else if (localDog.IsDirty || localDog.ServerModified > remoteDog.ServerModified)
                    {
                        //local dog has changes pending sync or is newer than the server copy:
                        if (remoteDog.IdealWeightSetAtDate != Date.Undefined && localDog.IdealWeightSetAtDate == null)
                        {
                            localDog.IdealWeightSetAtDate = remoteDog.IdealWeightSetAtDate;
                            localDog.IdealWeightKg = remoteDog.IdealWeightKg;
                            localDog.ProportionalWeeklyChange = remoteDog.ProportionalWeeklyChange;
                            localDog.InitialWeightKg = remoteDog.InitialWeightKg;
                        }

                        // Keeping a local copy does not set changed, since that record is already
                        // stored.
                        dogs.Add(localDog);
                    }
                    else
                    {
                        // The server copy replaces an older, clean local record, so the database
                        // must be rewritten.
                        dogs.Add(remoteDog);
                        changed = true;
                    }

                }

                //fix any iOS database issues where we *lost* the ModelVersion during some improper record updates
                try
                {
                    var localMonitors = await _database.MonitorRepository.Get();
                    dogs = await EnsureLocalFieldsArePreserved(dogs, localDogs, localMonitors);
                }
                catch (Exception ex)
                {
                    _logger.Log(LogLevel.Error, this, ex);
                }

                // The write happens only when at least one server record was taken. If every dog
                // kept its local copy, nothing is written.
                if (changed)
                {
                    await _database.DogRepository.InsertDogsAndMonitors(dogs);
                }

                // Runs after the bulk write. Any dog given a zone is saved again on its own with
                // IsDirty set.
                dogs = await EnsureDogsHaveIanaTimeZone(dogs);

                return dogs;
            }
        }

        /// <summary>
        /// The server is saved first and the local row only after that succeeds. The returned value
        /// is the server's dog, while the database receives the dog passed in.
        /// </summary>
        public async Task<ResultOrDefault<Dog>> SaveDog(Dog dog)
        {
            using (await _lock.LockAsync())
            {
                Dog saveDogResult = null;
                try
                {
                    saveDogResult = await _service.SaveDog(_state.UserId, dog);
                    // The local write happens only if the server save did not throw. Any failure
                    // is logged and reported as a failure.
                    await _database.DogRepository.InsertOrUpdateDog(dog);
                }
                catch (Exception ex)
                {
                    _logger.Log(LogEntry.Error(this, LogData.Create(ex, "Error updating dog with updated monitor.")));
                    return ResultOrDefault<Dog>.Failure(ResultStatus.CaughtException, ex.Message);
                }

                return ResultOrDefault<Dog>.Successful(saveDogResult);
            }
        }

        /// <summary>
        /// Each dog is checked in turn. If a check throws, the error is logged and that dog is kept
        /// as it was. At most one DogProfileMessage is sent, and only if some dog received a zone.
        /// </summary>
        async Task<List<Dog>> EnsureDogsHaveIanaTimeZone(List<Dog> dogsWithMonitors)
        {
            var ianaDogsWithMonitors = new List<Dog>();

            var notifyMessenger = false;
            Dog tempDog = null;

            foreach (var dog in dogsWithMonitors)
            {
                tempDog = dog;

                try
                {
                    var result = await CheckAndUpdateDogTimeZone(tempDog);

                    if (result.Dog == null)
                        throw new Exception("Dog returned from CheckAndUpdateDogTimeZone is null");

                    if (result.DidUpdateFromNullToValidIana)
                    {
                        notifyMessenger = true;
                    }

                    tempDog = result.Dog;
                }
                catch (Exception ex)
                {
                    _logger.Log(LogLevel.Error, this, LogData.Create(ex, "Error checking/updating Iana TimeZone for dog {validatedDog.Id}", tempDog));
                }

                ianaDogsWithMonitors.Add(tempDog);
            }

            if (notifyMessenger)
            {
                // The message carries tempDog, which at this point is the last dog handled by the
                // loop.
                _messenger.Send(new DogProfileMessage(tempDog, DogProfileMessage.Status.Changed));
            }

            return dogsWithMonitors;
        }

        /// <summary>
        /// Pairs the possibly updated dog with whether its zone was just filled in.
        /// </summary>
        struct IanaDogResult
        {
            public Dog Dog { get; set; }

            public bool DidUpdateFromNullToValidIana { get; set; }
        }

        /// <summary>
        /// An existing zone name is kept untouched. Otherwise the device's local zone identifier is
        /// stored, LastModified is stamped with UTC now, and IsDirty is set so the merge above
        /// treats the local copy as pending sync.
        /// </summary>
        async Task<IanaDogResult> CheckAndUpdateDogTimeZone(Dog dog)
        {
            if (!string.IsNullOrEmpty(dog.IanaTimeZoneName))
            {
                _logger.Log(LogLevel.Debug, this, $"Dog {dog.Name}/{dog.Id} already has IanaTimeZone {dog.IanaTimeZoneName}", dog);
                return new IanaDogResult { DidUpdateFromNullToValidIana = false, Dog = dog };
            }

            _logger.Log(LogLevel.Debug, this, $"Dog {dog.Name}/{dog.Id} has NULL IanaTimeZone setting to {_timeZoneProvider.LocalTimeZoneIdentifier}", dog);
            dog.IanaTimeZoneName = _timeZoneProvider.LocalTimeZoneIdentifier;
            dog.LastModified = _timeNow.UtcNow;
            dog.IsDirty = true;
            await _database.DogRepository.InsertOrUpdateDog(dog);
            // A fallback zone is still saved; the only effect here is a warning in the log.
            if (_timeZoneProvider.DidFallback)
            {
                _logger.Log(LogLevel.Warn, this, "TimeZoneProvider returned the fallback value for platform", dog);
            }
            _logger.Log(LogLevel.Debug, this, $"Dog {dog.Name}/{dog.Id} record updated locally and will be updated on next run of Background Uploader", dog);
            return new IanaDogResult { DidUpdateFromNullToValidIana = true, Dog = dog };
        }

        /// <summary>
        /// Ensure that the field values that aren't communicated to or from the server are preserved
        /// </summary>
        async Task<List<Dog>> EnsureLocalFieldsArePreserved(List<Dog> dogs, List<Dog> localDogs, List<Monitor> localMonitors)
        {
            // For each dog that has a local row, SettingsChanged and a known monitor ModelVersion
            // are copied from local data onto the merged dog.
            var result = new List<Dog>();
            foreach(var dog in dogs)
            {
                var localDog = localDogs?.FirstOrDefault(f => f.Id == dog.Id);
                if (localDog != null)
                {
                    //Keep the locally stored value for this setting
                    dog.SettingsChanged = localDog.SettingsChanged;

                    //We don't store the mosel version on the server, so we need to preserve the value that's in the
                    //local database. The foundMonitor may be null here if this is a brand new client
                    if(dog.Monitor != null)
                    {
                        var foundLocalMonitor = localMonitors?.FirstOrDefault(f => f.Id == dog.Monitor.Id);
                        // An Unknown local ModelVersion is not copied, so the merged monitor keeps
                        // its own value in that case.
                        if (foundLocalMonitor != null && foundLocalMonitor.ModelVersion != MonitorModelVersion.Unknown)
                        {
                            //The local modelVersion should always win unless it's Unknown, which should never happen
                            //It could happen if a record is corrupted somehow
                            dog.Monitor.ModelVersion = foundLocalMonitor.ModelVersion;
                        }
                    }
                }
                result.Add(dog);
            }
            return dogs;
        }

        #region IDisposable

        /// <summary>
        /// Only the latest Fetch's token source is cancelled. Because a token source passed in by a
        /// caller is stored here too, Dispose also disposes that caller's source.
        /// </summary>
        public void Dispose()
        {
            _cts?.Cancel();
            _cts?.Dispose();
        }

        #endregion

        #region private

        /// <summary>
        /// Logs at error level, adding the message only when one is given.
        /// </summary>
        void TryLogEx(Exception ex, string message = null)
        {
            _logger.Log(message == null
                ? LogEntry.Error(this, LogData.Create(ex))
                : LogEntry.Error(this, LogData.Create(ex, message)));
        }

        #endregion
    }
}
