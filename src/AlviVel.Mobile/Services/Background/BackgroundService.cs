/*
 * Keeps local data in step with the server in the background. Messenger messages and connectivity
 * changes feed into Upload. When the user may upload and the device is online, Upload pushes dirty
 * dog profiles, then pending occurrences through the SDK data sync, then stored trace events, one
 * after another. App-ready and app-resume messages start a full download before uploading, and a
 * dog-selected message syncs that dog's occurrences. Two static flags guard Upload and the
 * occurrence sync, so overlapping calls are skipped rather than queued.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Common.Logging;
using AlviVel.Maybe;
using Dog = AlviVel.Common.Domain.Dog;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Connectivity;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Sdk;

namespace AlviVel.Mobile.Services.Background
{
    public class BackgroundService : IBackgroundService, IDisposable
    {
        private readonly IAlviVelDatabase _database;
        private readonly IMessenger _messenger;
        private readonly IApplicationState _state;
        private readonly IValvoLiodk _valvoLiodk;
        private readonly IAlviVelApplicationLifecycle _alviVelApplicationLifecycle;
        private readonly IAsyncReadableRepository<Dog> _domainDogRepository;
        private readonly ILogger _logger;
        private readonly IConnectivity _connectivity;
        private readonly IAlviVelApiService _apiService;
        /// <summary>
        /// Keeping the Action lets Dispose build a delegate equal to the one added to
        /// ConnectivityChanged.
        /// </summary>
        private readonly Action<object, ConnectivityChangedEventArgs> _onConnectivityChangedActionHandler;

        /// <summary>
        /// Static, so the guard is shared by every instance: 0 means free and 1 means an upload is
        /// running.
        /// </summary>
        private static int _lock;
        /// <summary>
        /// Same 0/1 scheme, guarding the selected-dog occurrence sync.
        /// </summary>
        private static int _occurrenceLock;

        public BackgroundService(
            IAlviVelApiService apiService,
            ILogger logger,
            IMessenger messenger,
            IConnectivity connectivity,
            IAlviVelDatabase database,
            IApplicationState state,
            IValvoLiodk valvoLiodk,
            IAlviVelApplicationLifecycle alviVelApplicationLifecycle,
            IAsyncReadableRepository<Dog> domainDogRepository)
        {
            _state = state;
            _valvoLiodk = valvoLiodk;
            _alviVelApplicationLifecycle = alviVelApplicationLifecycle;
            _domainDogRepository = domainDogRepository;
            _apiService = apiService;
            _logger = logger;
            _messenger = messenger;
            _connectivity = connectivity;
            _database = database;

            // Every subscription passes this as the subscriber, which is the key Dispose uses to
            // unsubscribe.
            _messenger
                .Subscribe<AppLifecycleMessage>(this, async (o, message) =>
                {
                    await HandleAppLifeCycleMessage(message);
                });

            _messenger
                .Subscribe<DogProfileMessage>(this, async (o, message) =>
                {
                    await HandleDogProfileMessage(message);
                });

            _messenger
               .Subscribe<TraceEventMessage>(this, async (o, message) =>
               {
                   await HandleTraceEventMessage(message);
               });

            // Any occurrence message starts an upload, whatever its content.
            _messenger
                .Subscribe<OccurrenceMessage>(this, async (o, message) =>
                {
                    await Upload();
                });

            _messenger
                .Subscribe<DogSelectedMessage>(this, async (o, message) =>
                {
                    // SynchroniseDogOccurrences has no catch of its own, so its failures are
                    // logged here instead of escaping the handler.
                    try
                    {
                        await SynchroniseDogOccurrences(message);
                    }
                    catch (Exception e)
                    {
                        _logger.Log(LogEntry.Error(this, LogData.Create(e, "Error when synchronising occurrences for the selected dog")));
                    }
                });

            _onConnectivityChangedActionHandler = (async (s, e) => await ConnectivityOnConnectivityChanged(s, e));
            _connectivity.ConnectivityChanged += (_onConnectivityChangedActionHandler.Invoke);
        }

        public async Task SynchroniseDogOccurrences(DogSelectedMessage message)
        {
            // Exchange sets the flag to 1 and returns the old value, so only a caller that found 0
            // goes on. For example, if dog A's sync is running and dog B is selected, B's call
            // returns at once and B is not synced.
            if (Interlocked.Exchange(ref _occurrenceLock, 1) == 0)
            {
                try
                {
                    var targetDog = message.Dog;

                    // A missing dog or an empty id ends here; the finally block still clears the
                    // flag.
                    if (targetDog == null || targetDog.Id == Guid.Empty) return;

                    var target = await _domainDogRepository.FindById(targetDog.Id);

                    // The dog is re-read from the domain repository and the stored domain dog is
                    // passed to the SDK; if none is found, nothing is synced.
                    if (target.HasValue) await _valvoLiodk.DataSync.SynchroniseDogOccurrences(target.Value, false);
                }
                finally
                {
                    // Releasing in finally means an exception from the lookup or the sync cannot
                    // leave the flag stuck at 1.
                    Interlocked.Exchange(ref _occurrenceLock, 0);
                }
            }
        }

        public async Task Download()
        {
            // Callback is handed to the SDK and casts its AsyncState to a sequence of Guids, so a
            // state of any other type would make that cast throw.
            await _valvoLiodk.DataSync.StartSynchroniseAllDogs(Callback);
        }

        private void Callback(IAsyncResult obj)
        {
            var ids = (IEnumerable<Guid>)obj.AsyncState;
            _logger.Log(LogEntry.Debug(this, LogData.Create("Background data download.", ids)));
        }

        /// <summary>
        ///  Uploads dirty dogs, occurrences and trace events to the API
        /// </summary>
        public async Task Upload()
        {
            // When offline or not permitted, the call returns before the lock is touched. Nothing
            // is recorded, and the next message or reconnect starts a fresh attempt.
            if (!CanAttemptUpload) return;

            // Same exchange guard as the occurrence sync. An upload requested while one runs is
            // dropped, so data that became dirty mid-run may wait for the next trigger.
            if (Interlocked.Exchange(ref _lock, 1) == 0)
            {
                try
                {
                    // The work runs on the thread pool. Awaiting it keeps the flag set until all
                    // three steps finish.
                    await Task.Run(async () =>
                    {
                        Stopwatch timer = Stopwatch.StartNew();

                        try
                        {
                            // Each step catches and logs its own errors, so a failure in one does
                            // not stop the ones after it.
                            await UploadDirtyDogs();
                            await UploadOccurrences();
                            await UploadTraceEvents();
                        }
                        finally
                        {
                            // Elapsed time is logged even when a step throws.
                            _logger.Log(LogEntry.Debug(this,
                                string.Format("Time taken: {0} seconds.", timer.Elapsed.TotalSeconds)));
                        }
                    });
                }
                catch (Exception e)
                {
                    // Failures inside the run are logged here rather than rethrown to the caller.
                    _logger.Log(LogEntry.Error(this,
                        LogData.Create(e, "An exception occurred while uploading data.")));
                }
                finally
                {
                    Interlocked.Exchange(ref _lock, 0);
                }
            }
        }

        /// <summary>
        /// Both conditions are read at call time. The result is false when the lifecycle forbids
        /// uploads for the current user or when there is no connection.
        /// </summary>
        private bool CanAttemptUpload => _alviVelApplicationLifecycle.CurrentUserCanUpload && _connectivity.IsConnected;

        private async Task HandleTraceEventMessage(TraceEventMessage message)
        {
            if (message.TraceEvent != null)
            {
                await Upload();
            }
        }

        private async Task HandleDogProfileMessage(DogProfileMessage message)
        {
            // Uploads only when the message carries a dog and reports Changed. A null message is
            // tolerated through the null-conditional.
            if (message?.Dog != null && message.Result == DogProfileMessage.Status.Changed)
            {
                await Upload();
            }
        }

        private async Task HandleAppLifeCycleMessage(AppLifecycleMessage message)
        {
            // Ready and Resume run the same sequence: start a download, log any failure, then
            // upload regardless.
            if (message.Result == AppLifecycleMessage.Status.Ready)
            {
                _logger.Log(LogEntry.Debug(this, "READY after ready to upload via background service"));
                try
                {
                    await Download();
                }
                catch (Exception e)
                {
                    _logger.Log(LogEntry.Error(this, LogData.Create(e, "Error when starting background data download")));
                }
                await Upload();
            }

            // Same effect as Ready; any other status does nothing.
            if (message.Result == AppLifecycleMessage.Status.Resume)
            {
                _logger.Log(LogEntry.Debug(this, "READY after resume to upload via background service"));
                try
                {
                    await Download();
                }
                catch (Exception e)
                {
                    _logger.Log(LogEntry.Error(this, LogData.Create(e, "Error when starting background data download")));
                }
                await Upload();
            }
        }

        private async Task UploadOccurrences()
        {
            _logger.Log(LogEntry.Debug(this, "Force data sync processor upload -- Started"));

            try
            {
                // Errors from the forced push are logged and swallowed, so trace events are still
                // uploaded afterwards.
                await _valvoLiodk.DataSync.ForcePush();
            }
            catch (Exception e)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(e, "Error when background forcing data sync processor push")));
            }

            _logger.Log(LogEntry.Debug(this, "Force data sync processor upload -- Finished"));
        }

        private async Task UploadTraceEvents()
        {
            _logger.Log(LogEntry.Debug(this, "Background trace upload -- Starting"));

            try
            {
                List<UserTraceEvent> traceEvents = await _database.UserTraceEventRepository.Get();

                _logger.Log(LogEntry.Debug(this, $"Background trace upload -- Found {traceEvents.Count}"));

                foreach (UserTraceEvent ev in traceEvents)
                {
                    _logger.Log(LogEntry.Debug(this,
                        $"Background trace upload -- About to save event {ev.Type} {ev.Timestamp} via API"));

                    // Each event is sent on its own. A non-null result is treated as saved and the
                    // local copy is deleted; a null result leaves the event stored for a later
                    // upload.
                    var result = await _apiService.SaveEvent(ev, AlviVelApiServicePriority.Background);

                    if (result != null)
                    {
                        await _database.UserTraceEventRepository.Delete(ev);
                    }
                }
            }
            catch (Exception e)
            {
                // An exception ends the loop, so events after the failing one stay stored for a
                // later run.
                _logger.Log(LogEntry.Error(this, LogData.Create(e, "Error when background uploading trace events")));
            }

            _logger.Log(LogEntry.Debug(this, "Background trace upload -- Finished"));
        }

        private async Task UploadDirtyDogs()
        {
            _logger.Log(LogEntry.Debug(this, "Background profile upload -- Starting"));

            try
            {
                _logger.Log(LogEntry.Debug(this, "Background profile upload -- Looking for dirty dogs"));

                List<Models.Dog> dirtyDogs = await _database.DogRepository.GetDirtyDogs();

                _logger.Log(LogEntry.Debug(this, $"Background profile upload -- Found {dirtyDogs.Count}"));

                foreach (Models.Dog dog in dirtyDogs)
                {
                    _logger.Log(LogEntry.Debug(this, "Background profile upload -- About to save dirty dog " + dog.Name + " via API"));

                    // The dog is saved under the current user's id from application state. A
                    // non-null result replaces the local record.
                    Models.Dog result = await _apiService.SaveDog(_state.UserId, dog, AlviVelApiServicePriority.Background);

                    if (result != null)
                    {
                        await _database.DogRepository.Update(result);
                    }

                    // This success message is logged even when the API returned null and nothing
                    // was written back.
                    _logger.Log(LogEntry.Debug(this, "Background profile upload -- Successfully uploaded and saved dirty dog " + dog.Name + " via API"));
                }
            }
            catch (Exception e)
            {
                // An exception ends the loop, so the remaining dirty dogs wait for the next
                // upload.
                _logger.Log(LogEntry.Error(this, LogData.Create(e, "Error when background uploading dog profile changes")));
            }

            _logger.Log(LogEntry.Debug(this, "Background profile upload -- Finished"));
        }

        private async Task ConnectivityOnConnectivityChanged(object sender, ConnectivityChangedEventArgs connectivityChangedEventArgs)
        {
            try
            {
                // Only a change to connected starts an upload; losing the connection does nothing.
                if (connectivityChangedEventArgs.IsConnected)
                {
                    await Upload();
                }
            }
            catch (Exception e)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(e, "Error when background uploading after connectivity changed.", connectivityChangedEventArgs)));
            }
        }

        public void Dispose()
        {
            // Unsubscribes from profile, lifecycle, trace-event and occurrence messages, then
            // detaches the connectivity handler.
            _messenger?.Unsubscribe<DogProfileMessage>(this);
            _messenger?.Unsubscribe<AppLifecycleMessage>(this);
            _messenger?.Unsubscribe<TraceEventMessage>(this);
            _messenger?.Unsubscribe<OccurrenceMessage>(this);
            // Taking .Invoke again builds a new delegate over the same Action and method, which
            // compares equal to the one added, so the handler is removed.
            _connectivity.ConnectivityChanged -= _onConnectivityChangedActionHandler.Invoke;
        }
    }
}
