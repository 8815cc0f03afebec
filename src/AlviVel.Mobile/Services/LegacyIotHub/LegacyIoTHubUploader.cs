/*
 * Uploads a legacy user's changed activity blocks to IoT Hub until a run finishes without error,
 * then stops listening. StartService supplies the legacy database and triggers a run. While
 * started, further runs are triggered when connectivity returns or on Resume, Verifying or Ready
 * lifecycle messages. Each run builds a CloudDataBundle, sends its payloads through a short-lived
 * IotHubDevice, acknowledges the bundle and sets the uploaded flag. After that, every later run
 * detaches the handlers and returns early.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Services.Config;
using AlviVel.Mobile.Services.Connectivity;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.Messaging;

namespace AlviVel.Mobile.Services.LegacyIotHub
{
    public class LegacyIoTHubUploader : ILegacyIoTHubUploader, IDisposable
    {
        private const string DEVICE_ID = "AlviVelPhone";

        /// <summary>
        /// Static, so the one-run-at-a-time gate spans every instance: 0 means idle, 1 means a run
        /// is in progress.
        /// </summary>
        private static int _isInterchanging;
        /// <summary>
        /// Set by StartService and cleared by StopService or a Sleep message. Event-driven runs
        /// require it, but direct InterchangeData calls ignore it.
        /// </summary>
        private bool _started;

        private AlviVelLegacyDatabase _legacyDatabase;
        private readonly IAlviVelDatabase _database;
        private readonly ILogger _logger;
        private readonly IMessenger _messenger;
        private readonly IConnectivity _connectivity;
        private readonly IConfig _config;

        public LegacyIoTHubUploader(IAlviVelDatabase database, IMessenger messenger, IConnectivity connectivity,
            ILogger logger, IConfig config)
        {
            _database = database;
            _logger = logger;
            _connectivity = connectivity;
            _messenger = messenger;
            _config = config;

            _connectivity.ConnectivityChanged += OnConnectionStateChange;

            _messenger.Subscribe<AppLifecycleMessage>(this, HandleAppLifeCycleMessage);
        }

        private void OnConnectionStateChange(object sender, ConnectivityChangedEventArgs args)
        {
            _logger.Log(LogEntry.Debug(this, $"Internet connection is now connected: '{args.IsConnected}'"));

            // Only a switch to connected triggers a run, and only after StartService has supplied
            // the legacy database.
            if (_legacyDatabase != null && _started && args.IsConnected)
            {
                InterchangeData();
            }
        }

        private void HandleAppLifeCycleMessage(object sender, AppLifecycleMessage message)
        {
            try
            {
                if (_legacyDatabase != null && _started &&
                    (message.Result == AppLifecycleMessage.Status.Resume ||
                     message.Result == AppLifecycleMessage.Status.Verifying ||
                     message.Result == AppLifecycleMessage.Status.Ready))
                {
                    InterchangeData();
                }
                else if (message.Result == AppLifecycleMessage.Status.Sleep)
                {
                    // Resume does not set this back, so after Sleep only another StartService
                    // re-enables event-driven runs; a run already in progress continues.
                    _started = false;
                }
            }
            catch (Exception ex)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(ex)));
            }
        }

        public void StartService(AlviVelLegacyDatabase legacyDatabase)
        {
            _started = true;
            _legacyDatabase = legacyDatabase;
            InterchangeData();
        }

        public void InterchangeData()
        {
            // Exchange sets the flag and returns its old value, so only the caller that saw 0
            // starts a run. Calls made while a run is active are dropped, not queued.
            if (Interlocked.Exchange(ref _isInterchanging, 1) == 0)
            {
                Task.Run(async () =>
                {
                    try
                    {
                        await Task.Delay(2000);

                        // Once the upload is recorded, both handlers are detached so no more
                        // triggers arrive; the finally block still resets the gate.
                        if (await _database.UpgradeRepository.LegacyActivityBlocksUploaded())
                        {
                            _logger.Log(LogEntry.Debug(this, $"LegacyActivityBlocks already uploaded for user, detaching connectivity/message handlers"));
                            _connectivity.ConnectivityChanged -= OnConnectionStateChange;
                            _messenger?.Unsubscribe<AppLifecycleMessage>(this);

                            return;
                        }

                        var timer = new Stopwatch();
                        timer.Start();

                        var cloudDataBundle = new CloudDataBundle(_legacyDatabase);

                        // An empty bundle skips the connection and Acknowledge entirely.
                        if (cloudDataBundle.Count > 0)
                        {
                            IotHubDevice device;
                            device = new IotHubDevice()
                            {
                                HostName = _config.IoTHubHostName,
                                DeviceId = DEVICE_ID,
                                DeviceKey = _config.LegacyIoTHubSharedAccessKey
                            };
                            try
                            {
                                await device.Connect();

                                foreach (var data in cloudDataBundle)
                                {
                                    await device.sendData(data);
                                }
                            }
                            finally
                            {
                                // Disconnect runs even when a send fails. The exception then skips
                                // Acknowledge and the uploaded flag, so the next trigger retries
                                // from the old interchange time.
                                await device.Disconnect();
                            }

                            cloudDataBundle.Acknowledge();

                            timer.Stop();
                            _logger.Log(LogEntry.Debug(this, $"Time taken: {timer.Elapsed.TotalSeconds} seconds."));
                        }

                        var result = cloudDataBundle.TotalActivityBlocks > 0 ? "Blocks found and uploaded to IoTHub for V1 User" : "No blocks found for V1 User";

                        _logger.Log(LogEntry.Warn(this, LogData.Create($"LegacyActivityBlocks: {result}", new
                        {
                            ActivityBlockCount = cloudDataBundle.TotalActivityBlocks,
                            UserId = cloudDataBundle.UserId,
                            FirstName = cloudDataBundle.FirstName,
                            LastName = cloudDataBundle.LastName,
                            Email = cloudDataBundle.Email
                        })));

                        // Reached on any run without an exception, including one whose bundle was
                        // empty, so the next trigger returns at the uploaded check.
                        await _database.UpgradeRepository.SetLegacyActivityBlocksUploaded(true);
                    }
                    catch (Exception e)
                    {
                        _logger.Log(LogEntry.Error(this, LogData.Create(e, "Error trying to sync legacy activity blocks")));
                    }
                    finally
                    {
                        // Reset in finally, so a failed or early-returning run still reopens the
                        // gate.
                        Interlocked.Exchange(ref _isInterchanging, 0);
                    }
                });
            }
        }

        /// <summary>
        /// Blocks only event-driven runs; handlers stay attached and a run in progress continues.
        /// </summary>
        public void StopService()
        {
            _started = false;
        }

        public bool Started => _started;

        public void Dispose()
        {
            // Only the connectivity handler is removed here; the messenger subscription is dropped
            // only in the uploaded branch of InterchangeData.
            _connectivity.ConnectivityChanged -= OnConnectionStateChange;
        }
    }
}
