/*
 * Keeps local data in step with the server in the background. The constructor wires message
 * subscriptions, a current-dog callback and a connectivity handler. App READY, or RESUME with a
 * user id, runs Download then Upload; dog creation, new trace events and regained connectivity run
 * Upload; a current-dog change synchronises that dog's occurrences. Upload pushes dirty dog
 * profiles, then data-sync occurrences, then stored trace events, behind a lock shared by all
 * instances. Dispose removes the message subscriptions and the connectivity handler.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Common.Locking;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Maybe;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Services.Refresh;
using AlviVel.Sdk;
using AlviVel.Mobile.Services.Background;

namespace AlviVel.Mobile.UI.Services.Threading.Background
{
    public class BackgroundService : IBackgroundService, IDisposable
    {
        private readonly IAlviVelDatabase _database;
        private readonly IMessenger _messenger;
        private readonly IApplicationState _state;
        private readonly IValvoLiodk _valvoLiodk;
        private readonly IAlviVelApplicationLifecycle _alviVelApplicationLifecycle;
        private readonly IAsyncReadableRepository<Dog> _domainDogRepository;
        private readonly IRefreshDogService _refreshDogService;
        private readonly ILogger _logger;
        private readonly IConnectivity _connectivity;
        private readonly IAlviVelApiService _apiService;

        /// <summary>
        /// Static, so every BackgroundService instance routes its uploads through the same lock.
        /// </summary>
        private static readonly ActionLock UploadLock = new ActionLock();

        /// <summary>
        /// Kept in a field so Dispose can build a delegate with the same target and method from it.
        /// Delegate removal matches on target and method, and a new lambda would not match the one
        /// that was added.
        /// </summary>
        private readonly Action<object, ConnectivityChangedEventArgs> _onConnectivityChangedActionHandler;
        
        public BackgroundService
        (
            IAlviVelApiService apiService,
            ILogger logger,
            IMessenger messenger,
            ICurrentChanger<Dog> currentDogService,
            IConnectivity connectivity,
            IAlviVelDatabase database,
            IApplicationState state,
            IValvoLiodk valvoLiodk,
            IAlviVelApplicationLifecycle alviVelApplicationLifecycle,
            IAsyncReadableRepository<Dog> domainDogRepository,
            IRefreshDogService refreshDogService
        )
        {
            _state = state;
            _valvoLiodk = valvoLiodk;
            _alviVelApplicationLifecycle = alviVelApplicationLifecycle;
            _domainDogRepository = domainDogRepository;
            _refreshDogService = refreshDogService;
            _apiService = apiService;
            _logger = logger;
            _messenger = messenger;
            _connectivity = connectivity;
            _database = database;
            
            _messenger.Subscribe<AppLifecycleMessage>(this, async (o, message) => await HandleAppLifeCycleMessage(message));

            _messenger.Subscribe<DogProfileMessage>(this, async (o, message) => await HandleDogProfileMessage(message));

            _messenger.Subscribe<TraceEventMessage>(this, async (o, message) => await HandleTraceEventMessage(message));
            
            currentDogService.Register(this, async (Maybe<Id<Dog>> id) => await SynchroniseDogOccurrences(id));
            
            _onConnectivityChangedActionHandler = async (s, e) => { await ConnectivityOnConnectivityChanged(s, e); };
            _connectivity.ConnectivityChanged += _onConnectivityChangedActionHandler.Invoke;
        }

        /// <summary>
        /// Loads the dog from the SDK domain store when an id is given. Then, on a thread-pool
        /// task, it skips a null dog or an empty Guid and asks the SDK data sync to synchronise
        /// occurrences only if the dog also exists in the local domain repository. No id, or no dog
        /// found, does nothing.
        /// </summary>
        public async Task SynchroniseDogOccurrences(Maybe<Id<Dog>> maybeDogId)
        {
            Maybe<Maybe<Dog>> dogs = await maybeDogId.Select(async dogId => await _valvoLiodk.Domain.Get<Dog>(dogId.AsGuid));

            await ((Maybe<Dog>)dogs).Do(async dog =>
                {
                    await Task.Run(async () =>
                    {
                        if (dog == null || dog.Id == Guid.Empty)
                        {
                            return;
                        }

                        Maybe<Dog> domainDog = await _domainDogRepository.FindById(dog.Id);

                        if (domainDog.HasValue)
                        {
                            await _valvoLiodk.DataSync.SynchroniseDogOccurrences(domainDog.Value, false);
                        }
                    });
                }
            );
        }

        public async Task Download()
        {
            await _refreshDogService.Refresh(true);
        }
        
        /// <summary>
        /// Upload is skipped entirely unless the current user may upload and the device is
        /// connected. The work runs on the thread pool inside the shared lock in a fixed order:
        /// profiles first, then occurrences, then trace events. Each step catches and logs its own
        /// exceptions, so one failing step does not stop the later ones.
        /// </summary>
        public async Task Upload()
        {
            if (!CanAttemptUpload) return;

            await UploadLock.TriggerIfNoneWaiting(async () =>
            {
                await Task.Run(async () =>
                {
                    System.Diagnostics.Stopwatch timer = System.Diagnostics.Stopwatch.StartNew();
                
                    await UploadDirtyDogs();

                    await UploadOccurrences();

                    await UploadTraceEvents();

                    _logger.Log(LogEntry.Debug(this, $"Time taken: {timer.Elapsed.TotalSeconds} seconds."));
                });
            });
        }

        private bool CanAttemptUpload => _alviVelApplicationLifecycle.CurrentUserCanUpload && _connectivity.IsConnected;

        /// <summary>
        /// Uploads whenever the message carries a trace event, whatever its contents.
        /// </summary>
        private async Task HandleTraceEventMessage(TraceEventMessage message)
        {
            if (message.TraceEvent != null)
            {
                await Upload();
            }
        }

        /// <summary>
        /// Only a completed dog creation that carries a dog starts an upload; other statuses and
        /// null messages are ignored.
        /// </summary>
        private async Task HandleDogProfileMessage(DogProfileMessage message)
        {
            if (message?.Dog != null && message.Result == DogProfileMessage.Status.E_DOG_CREATION_COMPLETE)
            {
                await Upload();
            }
        }

        /// <summary>
        /// READY always refreshes and uploads, while RESUME does so only when the state holds a
        /// user id. Download comes first in both cases, and Upload still applies its own permission
        /// and connectivity check.
        /// </summary>
        private async Task HandleAppLifeCycleMessage(AppLifecycleMessage message)
        {
            if (message.Result == AppLifecycleMessage.Status.READY)
            {
                _logger.Log(LogEntry.Debug(this,"READY after ready to upload via background service"));
                
                await Download();
                await Upload();
            }

            if (message.Result == AppLifecycleMessage.Status.RESUME)
            {
                if (_state.HasUserId)
                {
                    _logger.Log(LogEntry.Debug(this, "READY after resume to upload via background service"));

                    await Download();
                    await Upload();
                }
            }
        }

        /// <summary>
        /// Asks the SDK data sync to push its pending data now. Any exception is logged rather than
        /// thrown, so Upload carries on to trace events.
        /// </summary>
        private async Task UploadOccurrences()
        {
            _logger.Log(LogEntry.Debug(this, "Force data sync processor upload -- Started"));

            try
            {
                await _valvoLiodk.DataSync.ForcePush();
            }
            catch (Exception e)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(e, "Error when background forcing data sync processor push")));
            }

            _logger.Log(LogEntry.Debug(this, "Force data sync processor upload -- Finished"));
        }

        /// <summary>
        /// Each stored event is sent on its own and deleted locally only when the API returns a
        /// saved event, so unsent events remain for a later upload. An exception ends the loop and
        /// leaves the remaining events stored; events already deleted stay deleted.
        /// </summary>
        private async Task UploadTraceEvents()
        {
            _logger.Log(LogEntry.Debug(this, "Background trace upload -- Starting"));

            try
            {
                var events = await _database.UserTraceEventRepository.Get();
                
                _logger.Log(LogEntry.Debug(this, $"Background trace upload -- Found {events.Count}"));

                foreach (var ev in events)
                {
                    _logger.Log(LogEntry.Debug(this, $"Background trace upload -- About to save event {ev.Type} {ev.Timestamp} via API"));

                    var serverEvent = await _apiService.SaveEvent(ev);

                    if (serverEvent != null)
                    {
                        await _database.UserTraceEventRepository.Delete(ev);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(ex, "Error when background uploading trace events")));
            }

            _logger.Log(LogEntry.Debug(this, "Background trace upload -- Finished"));
        }
        
        /// <summary>
        /// Sends each dog that the local repository reports as dirty to the API under the current
        /// user id. When the API returns a dog, that returned dog is written back to the
        /// repository. An exception stops the loop and is logged.
        /// </summary>
        private async Task UploadDirtyDogs()
        {
            _logger.Log(LogEntry.Debug(this,"Background profile upload -- Starting"));

            try
            {
                _logger.Log(LogEntry.Debug(this,"Background profile upload -- Looking for dirty dogs"));
                var dirtyDogs = await _database.DogRepository.GetDirtyDogs();
                _logger.Log(LogEntry.Debug(this,$"Background profile upload -- Found {dirtyDogs.Count}"));

                foreach (var dog in dirtyDogs)
                {
                    _logger.Log(LogEntry.Debug(this,"Background profile upload -- About to save dirty dog " + dog.Name + " via API"));

                    var serverDog = await _apiService.SaveDog(_state.UserId, dog);

                    if (serverDog != null)
                        await _database.DogRepository.Update(serverDog);
                    
                    _logger.Log(LogEntry.Debug(this,"Background profile upload -- Successfully uploaded and saved dirty dog " + dog.Name + " via API"));
                }
            }
            catch (Exception ex)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(ex, "Error when background uploading dog profile changes")));
            }

            _logger.Log(LogEntry.Debug(this,"Background profile upload -- Finished"));

        }

        /// <summary>
        /// Only a change to connected triggers an upload. The handler is an async lambda that
        /// nothing awaits, so failures are caught and logged here along with the event arguments.
        /// </summary>
        private async Task ConnectivityOnConnectivityChanged(object sender, ConnectivityChangedEventArgs connectivityChangedEventArgs)
        {
            try
            {
                if (connectivityChangedEventArgs.IsConnected)
                {
                    await Upload();
                }
            }
            catch (Exception ex)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(ex, "Error when background uploading after connectivity changed.", connectivityChangedEventArgs)));
            }
        }

        /// <summary>
        /// Unsubscribes the three message types and detaches the connectivity handler through the
        /// stored delegate.
        /// </summary>
        public void Dispose()
        {
            _messenger?.Unsubscribe<DogProfileMessage>(this);
            _messenger?.Unsubscribe<AppLifecycleMessage>(this);
            _messenger?.Unsubscribe<TraceEventMessage>(this);
            _connectivity.ConnectivityChanged -= _onConnectivityChangedActionHandler.Invoke;
        }
    }
}
