/*
 * Sends locally stored activity blocks and step blocks to the IoT hub. A regained connection, a
 * live activity message, or an app start, resume or ready message each calls InterchangeData. That
 * method proceeds only when the current user may upload, the device is online and no other
 * interchange is running. The work runs on the thread pool. Activity blocks newer than the saved
 * activity watermark are grouped by dog and sent through one IoTDevice per dog's monitor, and step
 * blocks newer than the step watermark are then handled the same way. Each watermark moves only
 * after a pass that found blocks. Dispose removes the constructor's subscriptions.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Legacy;
using AlviVel.Common.Client.IoT;
using AlviVel.Common.Legacy.Logging;
using AlviVel.Mobile.Services.Connectivity;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Common.Time;
using UtcTime = AlviVel.Common.Time.UtcTime;

namespace AlviVel.Mobile.Services.IoTHub
{
    public class AlviVelIoTHub : IDisposable
    {
        /// <summary>
        /// Static, so at most one interchange runs across all instances; unlike the database lock,
        /// a caller that finds it set returns at once instead of waiting.
        /// </summary>
        private static int _isInterchanging;
        private readonly IMessenger _messenger;
        private readonly IApplicationState _state;
        private readonly IAlviVelApplicationLifecycle _alviVelApplicationLifecycle;
        private readonly ILogger _logger;
        private readonly IConnectivity _connectivity;
        private readonly IAlviVelDatabase _database;
        private readonly string _hostname;
        private readonly ITimeNow _timeNow;
        private readonly IMap _mapper;

        public AlviVelIoTHub(IAlviVelApplicationLifecycle alviVelApplicationLifecycle, ILogger logger, IMessenger messenger, IConnectivity connectivity, IAlviVelDatabase database, IApplicationState state, ITimeNow timeNow, IMap mapper, string hostname)
        {
            _alviVelApplicationLifecycle = alviVelApplicationLifecycle;
            _logger = logger;
            _messenger = messenger;
            _connectivity = connectivity;
            _database = database;
            _state = state;
            _timeNow = timeNow;
            _mapper = mapper;

            // Checked before any subscription is made, so a rejected hostname leaves no handlers
            // attached.
            if (string.IsNullOrEmpty(hostname))
            {
                throw new AlviVelException("IoTHub hostname cannot be null or empty when loading the IoTHub uploader.", AlviVelException.ExternalCode.IoTHubHostnameNull);
            }

            _hostname = hostname;
            _connectivity.ConnectivityChanged += OnConnectionStateChange;
            // These subscriptions hold this instance until Dispose removes them; errors during the
            // upload itself are caught and logged inside InterchangeData.
            _messenger.Subscribe<ActivityMessage>(this, async (s, m) => await HandleActivityDataMessage(m));
            _messenger.Subscribe<AppLifecycleMessage>(this, async (s, m) => await HandleAppLifeCycleMessage(m));
        }

        /// <summary>
        /// Evaluated afresh at each trigger; it is false when either the lifecycle forbids upload
        /// for the current user or there is no connection.
        /// </summary>
        private bool CanAttemptUpload => _alviVelApplicationLifecycle.CurrentUserCanUpload && _connectivity.IsConnected;

        /// <summary>
        /// Event handlers must return void, so this awaits the task itself; disconnection events do
        /// nothing.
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
            switch (message.Result)
            {
                // Other lifecycle statuses are ignored.
                case AppLifecycleMessage.Status.Resume:
                case AppLifecycleMessage.Status.Start:
                case AppLifecycleMessage.Status.Ready:
                    await InterchangeData();
                    break;
            }
        }

        private async Task HandleActivityDataMessage(ActivityMessage message)
        {
            // Only live activity starts an interchange; messages from other sources do not.
            if (message.From == ActivityMessage.Source.Live)
            {
                await InterchangeData();
            }
        }

        // This only gets invoked when connection first changed and if its connected.
        private async Task HandleConnectionStateChange(ConnectivityChangedEventArgs args)
        {
            _logger.Log(LogEntry.Debug(this, LogData.Create("Internet connection is now {0}.", args.IsConnected ? "connected" : "disconnected")));
            await InterchangeData();
        }


        private async Task InterchangeData()
        {
            // Checked before taking the flag, so an offline or disallowed call never blocks a
            // concurrent one.
            if (!CanAttemptUpload) return;

            // Exchange returns the previous value: 0 means this call took the flag, while 1 means
            // an interchange is already running and this trigger is dropped, not queued.
            if (Interlocked.Exchange(ref _isInterchanging, 1) == 0)
            {
                try
                {
                    _logger.Log(LogEntry.Debug(this, LogData.Create("AlviVelIoTHub: Interchanging Data")));
                    // Read once, before the delay, and used for the activity query.
                    var lastUploadDateTime = _state.LastActivityUpload;
                    // Awaited, so the flag stays set until the background work ends, and any
                    // exception thrown inside reaches the catch below.
                    await Task.Run(async () =>
                    {
                        await Task.Delay(2000);
                        var timer = new Stopwatch();
                        timer.Start();
                        try
                        {
                            _logger.Log(LogEntry.Debug(this, LogData.Create("Looking for Activity Data to upload to IoTHub...")));

                            // Returning here leaves both watermarks unchanged and skips step
                            // blocks, so the next trigger retries everything.
                            if (_database?.ActivityBlockRepository == null)
                            {
                                _logger.Log(LogEntry.Debug(this, LogData.Create("Database is not available/ready yet waiting...")));
                                return;
                            }

                            _logger.Log(LogEntry.Debug(this, LogData.Create($"Last upload date was {lastUploadDateTime}")));
                            // Becomes the new activity watermark at the end of this branch, after
                            // every group has been processed.
                            var uploadDateTime = _timeNow.UtcNow;

                            var blocksToUpload = await _database.ActivityBlockRepository.FindLocalActivityBlocks(lastUploadDateTime);

                            _logger.Log(LogEntry.Debug(this, LogData.Create($"Found {blocksToUpload?.Count} Activity Blocks to upload")));

                            // With no blocks, the activity watermark stays where it was.
                            if (blocksToUpload != null && blocksToUpload.Any())
                            {
                                // Example: blocks for dogs A, B and A form two groups, A with two
                                // blocks and B with one, and each group is sent in a single
                                // upload.
                                var groupByDog = blocksToUpload.GroupBy(b => b.DogId).Select(g => new
                                {
                                    DogId = g.Key,
                                    ActivityBlocks = g.ToList()
                                });

                                _logger.Log(LogEntry.Debug(this, LogData.Create("Converted to grouped Activity Block data by Dog Id")));

                                foreach (var group in groupByDog)
                                {
                                    _logger.Log(LogEntry.Debug(this, LogData.Create($"Group for DogId: {group.DogId}")));

                                    var dog = await _database.DogRepository.GetDogById(group.DogId);
                                    // A missing dog is logged and its group skipped. The watermark
                                    // below still moves past its blocks.
                                    if (dog == null)
                                    {
                                        _logger.Log(LogEntry.Debug(this, LogData.Create($"{group.ActivityBlocks?.Count} Activity blocks are pending IoTHub upload for missing DogId: {group.DogId}")));
                                        continue;
                                    }

                                    _logger.Log(LogEntry.Debug(this, LogData.Create($"Found Dog: {dog.Name}/{dog.Id}")));


                                    // A dog without a monitor key is logged and skipped, and the
                                    // watermark still advances past its blocks.
                                    if (!string.IsNullOrEmpty(dog.Monitor?.IotHubSymmetricKey))
                                    {
                                        // A new device is built for each dog, identified by its
                                        // monitor's id and key; its logger comes from the
                                        // container rather than the injected one.
                                        var dv = new IoTDevice(AlviVel.Mobile.IoC.AlviVelIoC.Resolve<AlviVel.Common.Logging.ILogger>())
                                        {
                                            HostName = _hostname,
                                            DeviceId = dog.Monitor.Id.ToString(),
                                            DeviceKey = dog.Monitor.IotHubSymmetricKey
                                        };

                                        _logger.Log(LogEntry.Debug(this, LogData.Create($"IoTHub Device created for device: {dog.Monitor.Id}")));
                                        _logger.Log(LogEntry.Debug(this, LogData.Create("IoTHub Device sending to host: " + _hostname)));
                                        // Storage models are mapped to legacy DTOs before sending.
                                        var dtoActivityBlocks = _mapper.MapTo<System.Collections.Generic.List<AlviVel.Common.Legacy.DTO.ActivityBlock>>(group.ActivityBlocks);

                                        _logger.Log(LogEntry.Debug(this, LogData.Create($"{dtoActivityBlocks.Count} Activity Blocks converted to DTO, uploading...")));

                                        // A failure here leaves the loop through the catch below.
                                        // The activity watermark does not move and step blocks are
                                        // not tried, so the whole batch is sent again on the next
                                        // trigger.
                                        await dv.Upload(dtoActivityBlocks);
                                    }
                                    else
                                    {
                                        var error = $"{group.ActivityBlocks?.Count} Activity blocks are pending IoTHub upload for {dog.Id}/{dog.Name} " +
                                                    $"and there is no Monitor attached, it may have been detached";

                                        _logger.Log(LogEntry.Debug(this, LogData.Create(error, group?.ActivityBlocks)));
                                    }

                                    _logger.Log(LogEntry.Debug(this, LogData.Create("Activity data successfully uploaded to IoTHub")));
                                }

                                _state.LastActivityUpload = uploadDateTime;
                            }
                            else
                            {
                                _logger.Log(LogEntry.Debug(this, "No activity blocks to upload"));
                            }

                            var stepUploadDateTime = _timeNow.UtcNow;
                            // Uses the step watermark as stored at this moment, independent of the
                            // activity one.
                            var stepBlocksToUpload = await _database.StepBlockRepository.FindLocalStepBlocks(_state.LastStepBlocksUpload);

                            if (stepBlocksToUpload != null && stepBlocksToUpload.Any())
                            {
                                _logger.Log(LogEntry.Debug(this, LogData.Create("Step blocks to upload: ", stepBlocksToUpload)));

                                // Step blocks carry the dog id inside their Id, so grouping is by
                                // Id.DogId.
                                var groupByDogStepBlock = stepBlocksToUpload.GroupBy(b => b.Id.DogId)
                                    .Select(g => new
                                {
                                    DogId = g.Key,
                                    StepBlocks = g.ToList()
                                });

                                foreach (var groupStepBlock in groupByDogStepBlock)
                                {
                                    // A missing dog's step blocks are skipped, but the step
                                    // watermark still moves past them.
                                    var dogStepBlock = await _database.DogRepository.GetDogById(groupStepBlock.DogId);
                                    if (dogStepBlock == null)
                                    {
                                        _logger.Log(LogEntry.Debug(this, LogData.Create($"Step blocks are pending IoTHub upload for missing DogId: {groupStepBlock.DogId}")));
                                        continue;
                                    }

                                    var deviceSb = new IoTDevice(AlviVel.Mobile.IoC.AlviVelIoC.Resolve<AlviVel.Common.Logging.ILogger>())
                                    {
                                        HostName = _hostname,
                                        DeviceId = dogStepBlock.Monitor.Id.ToString(),
                                        DeviceKey = dogStepBlock.Monitor.IotHubSymmetricKey
                                    };

                                    _logger.Log(LogEntry.Debug(this, LogData.Create("Uploading step blocks: ", groupStepBlock)));
                                    // Step blocks are sent as stored, without DTO mapping.
                                    await deviceSb.Upload(groupStepBlock.StepBlocks);
                                }

                                // Time is taken before the query, as for activity blocks, so step
                                // blocks stored during the upload fall after the new watermark.
                                _state.LastStepBlocksUpload = stepUploadDateTime;
                                // The finally below still logs the elapsed time.
                                return;
                            }

                            _logger.Log(LogEntry.Debug(this, LogData.Create("No step blocks to unload")));

                        }
                        finally
                        {
                            // Runs whether the work returned early, finished or threw.
                            timer.Stop();
                            _logger.Log(LogEntry.Debug(this, LogData.Create($"Time taken: {timer.Elapsed.TotalSeconds} seconds.")));
                        }
                    });

                    return;
                }
                catch (Exception e)
                {
                    _logger.Log(LogEntry.Error(this, LogData.Create(e, "Error during IoTHub data interchange")));
                    return;
                }
                finally
                {
                    // Cleared on every path, including failure, so a later trigger can start a new
                    // interchange.
                    Interlocked.Exchange(ref _isInterchanging, 0);
                }
            }
        }

        /// <summary>
        /// Detaches the connectivity handler and both messenger subscriptions made in the
        /// constructor.
        /// </summary>
        public void Dispose()
        {
            _connectivity.ConnectivityChanged -= OnConnectionStateChange;
            _messenger.Unsubscribe<ActivityMessage>(this);
            _messenger.Unsubscribe<AppLifecycleMessage>(this);
        }
    }
}
