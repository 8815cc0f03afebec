/*
 * Uploads locally stored activity blocks and step blocks to the IoT hub, using one device per dog
 * monitor. A connectivity event that reports a connection, or a slow startup, resume or finalising
 * lifecycle message, starts a run; both paths end in InterchangeData. A run checks that the user
 * may upload and the device is online, and takes a static flag so that only one run happens at a
 * time. It then reads each kind of block newer than its stored mark, groups the blocks by dog and
 * uploads them. Dispose detaches both subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common;
using AlviVel.Common.Client.IoT;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.State;


namespace AlviVel.Mobile.UI.Services.IoTHub
{
    public class AlviVelIoTHub : IDisposable
    {
        private readonly IMessenger _messenger;
        private readonly IApplicationState _state;
        private readonly IAlviVelApplicationLifecycle _alviVelApplicationLifecycle;
        private readonly ILogger _logger;
        private readonly IConnectivity _connectivity;
        private readonly IAlviVelDatabase _database;
        private readonly string _hostname;
        private readonly ITimeNow _timeNow;
        private readonly IMap _mapper;

        /// <summary>
        /// Static, so the one-run-at-a-time guard holds across all instances in the process: 0
        /// means idle and 1 means running.
        /// </summary>
        private static int _isInterchanging;

        public AlviVelIoTHub(IAlviVelApplicationLifecycle alviVelApplicationLifecycle, ILogger logger, 
            IMessenger messenger, IConnectivity connectivity, IAlviVelDatabase database, IApplicationState state,
            ITimeNow timeNow, IMap mapper,
            string hostname)
        {
            _alviVelApplicationLifecycle = alviVelApplicationLifecycle;
            _logger = logger;
            _messenger = messenger;
            _connectivity = connectivity;
            _database = database;
            _state = state;
            _timeNow = timeNow;
            _mapper = mapper;
            _hostname = hostname;

            // Both subscriptions keep a reference to this instance until Dispose removes them.
            _connectivity.ConnectivityChanged += OnConnectionStateChange;
            _messenger.Subscribe<AppLifecycleMessage>(this, async (s, m) => await HandleAppLifeCycleMessage(m));
        }

        /// <summary>
        /// Both conditions must hold, and they are checked before the guard is taken, so an offline
        /// device or a user who cannot upload never blocks a later run.
        /// </summary>
        private bool CanAttemptUpload => _alviVelApplicationLifecycle.CurrentUserCanUpload && _connectivity.IsConnected;

        /// <summary>
        /// This is async void because it is an event handler; InterchangeData catches its own
        /// exceptions, and disconnection events are ignored.
        /// </summary>
        private async void OnConnectionStateChange(object sender, ConnectivityChangedEventArgs args)
        {
            if (args.IsConnected)
            {
                await HandleConnectionStateChange(args);
            }
        }

        private async Task HandleAppLifeCycleMessage(AppLifecycleMessage message)
        {
            // Only the slow variants of these lifecycle results start an exchange; every other
            // result is ignored.
            switch (message.Result)
            {
                case AppLifecycleMessage.Status.FinalisingSlow:
                case AppLifecycleMessage.Status.StartupFinishedSlow:
                case AppLifecycleMessage.Status.ResumeFinishedSlow:
                    await InterchangeData();
                    break;
            }
        }

        private async Task HandleConnectionStateChange(ConnectivityChangedEventArgs args)
        {
            _logger.Log(LogEntry.Debug(this,
                LogData.Create("Internet connection is now {0}.", args.IsConnected ? "connected" : "disconnected")));

            await InterchangeData();
        }

        private async Task InterchangeData()
        {
            if (!CanAttemptUpload)
            {
                return;
            }

            // Exchange returns the old value. A 0 means this call took the flag and runs; a 1
            // means a run is already going, and this request is discarded, not queued. For
            // example, a connectivity event that arrives during an upload starts no second run.
            if (Interlocked.Exchange(ref _isInterchanging, 1) == 0)
            {
                try
                {
                    _logger.Log(LogEntry.Debug(this, LogData.Create("AlviVelIoTHub: Interchanging Data")));

                    // Read before the delay, so the query uses the mark as it stood when the run
                    // began.
                    var lastUploadDateTime = _state.LastActivityUpload;

                    // The work runs on a thread pool task; its exceptions come back through await
                    // into the catch below.
                    await Task.Run(async () =>
                    {
                        // The run waits two seconds before it touches the database, and it holds
                        // the guard flag while waiting.
                        await Task.Delay(2000);

                        var timer = new System.Diagnostics.Stopwatch();
                        timer.Start();

                        try
                        {
                            _logger.Log(LogEntry.Debug(this, LogData.Create("Looking for Activity Data to upload to IoTHub...")));

                            // If the repository is not ready, the run ends without uploading and
                            // without moving either mark; the next trigger tries again.
                            if (_database?.ActivityBlockRepository == null)
                            {
                                _logger.Log(LogEntry.Debug(this,
                                    LogData.Create("Database is not available/ready yet waiting...")));
                                return;
                            }

                            _logger.Log(LogEntry.Debug(this, LogData.Create($"Last upload date was {lastUploadDateTime}")));

                            // This value becomes LastActivityUpload only after every group below
                            // has been handled.
                            var uploadDateTime = _timeNow.UtcNow;
                            var blocks = await _database.ActivityBlockRepository.FindLocalActivityBlocks(lastUploadDateTime);

                            _logger.Log(LogEntry.Debug(this, LogData.Create($"Found {blocks?.Count} Activity Blocks to upload")));

                            if (blocks != null && blocks.Any())
                            {
                                // GroupBy keeps the order in which each dog first appears, so dogs
                                // are uploaded in the order of their first returned block; each
                                // group becomes one upload.
                                var grouped =
                                    blocks.GroupBy(b => b.DogId)
                                        .Select(g => new {DogId = g.Key, ActivityBlocks = g.ToList()});

                                _logger.Log(LogEntry.Debug(this, LogData.Create("Converted to grouped Activity Block data by Dog Id")));

                                foreach (var group in grouped)
                                {
                                    _logger.Log(LogEntry.Debug(this, LogData.Create($"Group for DogId: {group.DogId}")));
                                    
                                    // One dog lookup per group; the dog's monitor supplies the
                                    // device identity and key.
                                    var dog = await _database.DogRepository.GetDogById(group.DogId);

                                    // A missing dog is logged and its group skipped. The
                                    // activity mark still advances past its blocks.
                                    if (dog is null)
                                    {
                                        _logger.Log(LogEntry.Debug(this, LogData.Create($"{group.ActivityBlocks?.Count} Activity blocks are pending IoTHub upload for missing DogId: {group.DogId}")));
                                        continue;
                                    }

                                    _logger.Log(LogEntry.Debug(this, LogData.Create($"Found Dog: {dog.Name}/{dog.Id}")));

                                    // A dog whose monitor has a key gets a new device built from
                                    // the hub host name, the monitor id and that symmetric key.
                                    if (!string.IsNullOrEmpty(dog.Monitor?.IotHubSymmetricKey))
                                    {
                                        var device = new IoTDevice(_logger)
                                        {
                                            HostName = _hostname, 
                                            DeviceId = dog.Monitor.Id.ToString(), 
                                            DeviceKey = dog.Monitor.IotHubSymmetricKey
                                        };

                                        _logger.Log(LogEntry.Debug(this,
                                            LogData.Create($"IoTHub Device created for device: " +
                                                           $"{dog.Monitor.Id}")
                                        ));

                                        _logger.Log(LogEntry.Debug(this,
                                            LogData.Create($"IoTHub Device sending to host: " + _hostname)));

                                        // Local blocks are mapped to the legacy transport DTO list
                                        // before sending.
                                        var transportBlocks = _mapper.MapTo<List<Common.Legacy.DTO.ActivityBlock>>(group.ActivityBlocks);

                                        _logger.Log(LogEntry.Debug(this,
                                            LogData.Create($"{transportBlocks.Count} Activity Blocks converted to DTO, uploading...")));

                                        // If Upload throws, the rest of the loop and the step
                                        // upload are abandoned and LastActivityUpload is not
                                        // updated, so the next run reads the whole batch again
                                        // from the old mark.
                                        await device.Upload(transportBlocks);

                                    }
                                    else
                                    {
                                        var msg = $"{group.ActivityBlocks?.Count} Activity blocks are pending IoTHub upload for {dog.Id}/{dog.Name} " +
                                                  "and there is no Monitor attached, it may have been detached";

                                        // These blocks are logged but not sent; the mark below
                                        // still advances past them.
                                        _logger.Log(LogEntry.Debug(this, LogData.Create(msg, group?.ActivityBlocks)));
                                    }

                                    _logger.Log(LogEntry.Debug(this, LogData.Create("Activity data successfully uploaded to IoTHub")));
                                }

                                // Set only when at least one block was found; an empty query
                                // leaves the mark unchanged.
                                _state.LastActivityUpload = uploadDateTime;
                            }
                            else
                            {
                                _logger.Log(LogEntry.Debug(this, "No activity blocks to upload"));
                            }

                            var stepUploadDateTime = _timeNow.UtcNow;
                            // Step blocks use their own mark, which is read from state at this
                            // point rather than before the delay.
                            var stepBlocks =
                                await _database.StepBlockRepository.FindLocalStepBlocks(_state.LastStepBlocksUpload);

                            if (stepBlocks != null && stepBlocks.Any())
                            {
                                _logger.Log(LogEntry.Debug(this, LogData.Create("Step blocks to upload: ", stepBlocks)));
                                
                                var groupedStepBlocks =
                                    stepBlocks.GroupBy(b => b.Id.DogId)
                                        .Select(g => new {DogId = g.Key, StepBlocks = g.ToList()});

                                foreach (var groupStepBlock in groupedStepBlocks)
                                {
                                    var dog = await _database.DogRepository.GetDogById(groupStepBlock.DogId);

                                    if (dog is null)
                                    {
                                        _logger.Log(LogEntry.Debug(this, LogData.Create($"Step blocks are pending IoTHub upload for missing DogId: {groupStepBlock.DogId}")));
                                        continue;
                                    }

                                    // A missing dog or a missing key both skip the group with
                                    // continue, and the step mark still advances past those
                                    // blocks.
                                    if (string.IsNullOrEmpty(dog.Monitor?.IotHubSymmetricKey))
                                    {
                                        _logger.Log(LogEntry.Debug(this, LogData.Create($"Step blocks are pending IoTHub upload for {dog.Id} and there is no Monitor attached")));
                                        continue;
                                    }

                                    var device = new IoTDevice(_logger)
                                    {
                                        HostName = _hostname,
                                        DeviceId = dog.Monitor.Id.ToString(),
                                        DeviceKey = dog.Monitor.IotHubSymmetricKey
                                    };

                                    _logger.Log(LogEntry.Debug(this, LogData.Create("Testing Uploading step blocks: ", groupStepBlock)));

                                    // Step blocks are passed to Upload as they are, without the
                                    // DTO mapping that activity blocks go through.
                                    await device.Upload(groupStepBlock.StepBlocks);
                                }

                                // Like the activity mark, this uses the time before the query.
                                // Step blocks stored during the upload fall after it and are
                                // picked up later.
                                _state.LastStepBlocksUpload = stepUploadDateTime;
                            }
                            else
                            {
                                _logger.Log(LogEntry.Debug(this, LogData.Create("No step blocks to unload")));
                            }
                        }

                        finally
                        {
                            // This inner finally logs the elapsed time even when the run returns
                            // early or throws.
                            timer.Stop();
                            _logger.Log(LogEntry.Debug(this, LogData.Create($"Time taken: {timer.Elapsed.TotalSeconds} seconds.")));
                        }
                    });
                }
                catch (Exception ex)
                {
                    // Any failure is logged here and not rethrown, so the async event handlers
                    // never fault.
                    _logger.Log(LogEntry.Error(this,
                        LogData.Create(ex, "Error during IoTHub data interchange")));
                }
                finally
                {
                    // Releasing the flag in finally means a failed run never leaves the guard
                    // stuck at 1.
                    Interlocked.Exchange(ref _isInterchanging, 0);
                }
            }
        }

        public void Dispose()
        {
            // Detaches the handler and the messenger registration that the constructor added; the
            // static guard is left as it is.
            _connectivity.ConnectivityChanged -= OnConnectionStateChange;
            _messenger.Unsubscribe<AppLifecycleMessage>(this);
        }
    }
}
