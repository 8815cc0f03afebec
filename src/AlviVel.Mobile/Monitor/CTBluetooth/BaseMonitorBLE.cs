/*
 * Runs the phone side of a Bluetooth LE link to an AlviVel activity monitor. It scans for the
 * monitor by service, connects and resolves its two services, collects characteristic handles,
 * verifies the link, writes or erases the pairing reference and settings, pulls activity and step
 * packets, and stores the results locally. Each stage returns a result object whose Status is
 * Success, TimeOut or Failure instead of throwing. Each stage takes the previous stage's result as
 * a parameter, which fixes the order: scan, connect, read characteristics, verify, then pair,
 * erase or sync, then disconnect. Device reads, writes and lookups are wrapped in TimeoutAfter, so
 * a silent monitor ends as TimeOut. Three token sources let Cancel interrupt work from outside,
 * and Dispose releases them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CambridgeThinking.BluetoothLE;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.Facades.Dogs;
using AlviVel.Mobile.Facades.Monitor;
using AlviVel.Mobile.Models;
using ModelVersion = AlviVel.Common.Shared.Enums.MonitorModelVersion;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Extensions;
using AlviVel.Mobile.ResultTypes;
using AlviVel.Mobile.Services.State;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.Legacy.Domain;

namespace AlviVel.Mobile.Monitor.CTBluetooth
{
    /// <summary>
    /// Holds the injected adapter, database and facade services plus the per-operation token
    /// sources. Apart from the public GUID and byte constants, only the constructor, Cancel,
    /// SyncActivityData and Dispose are public; the protected members are the stages described
    /// above.
    /// </summary>
    public class BaseMonitorBLE : IDisposable
    {
        /// <summary>
        /// Single-byte command values. The erase value goes to the device characteristic before a
        /// new reference is written. The disconnect value goes to the link characteristic. The
        /// acknowledge value goes to the activity and step-rate characteristics after each packet
        /// is consumed.
        /// </summary>
        public static readonly byte[] DeviceEraseValue = new byte[] { 0x7F };
        public static readonly byte[] LinkDisconnectValue = new byte[] { 0x04 };
        public static readonly byte[] LinkKeepAliveValue = new byte[] { 0x16 };
        public static readonly byte[] ActivityAcknowledgeValue = new byte[] { 0x06 };
        /// <summary>
        /// Clock that supplies the read time passed to DataSeries.CurrentEpoch at the end of a
        /// sync.
        /// </summary>
        private readonly ITimeNow _timeNow;

        /// <summary>
        /// The custom service and its characteristics share one 128-bit pattern and differ only in
        /// the last two hex digits of the first group. This service UUID both filters the scan and
        /// is looked up after connecting.
        /// </summary>
        public static readonly Guid ValvoLioerviceGuid =
            new Guid("FF4BF000-514E-4571-BCD8-61FE606A1BF3");

        /// <summary>
        /// The standard Bluetooth Device Information service, written in full 128-bit form on the
        /// Bluetooth base UUID. The model number, serial number and firmware revision
        /// characteristics below belong to it.
        /// </summary>
        public static readonly Guid AlviVelDeviceInformationServiceGuid =
            new Guid("0000180A-0000-1000-8000-00805F9B34FB");

        /// <summary>
        /// Its string value is parsed into ModelVersion, which decides which optional
        /// characteristics are fetched and how settings are trimmed.
        /// </summary>
        public static readonly Guid AlviVelModelNumberCharacteristicGuid =
            new Guid("00002A24-0000-1000-8000-00805F9B34FB");

        /// <summary>
        /// Its string value is carried through the stages as MonitorIeeeAddress.
        /// </summary>
        public static readonly Guid ValvoLioerialNumberStringCharacteristicGuid =
            new Guid("00002A25-0000-1000-8000-00805F9B34FB");

        public static readonly Guid AlviVelFirmwareRevCharacteristicGuid =
            new Guid("00002A26-0000-1000-8000-00805F9B34FB");

        /// <summary>
        /// The connection key is written here, and the first byte read back is cast to
        /// MonitorLinkState. The disconnect byte is also written here.
        /// </summary>
        public static readonly Guid AlviVelLinkCharacteristicGuid =
            new Guid("FF4BF001-514E-4571-BCD8-61FE606A1BF3");

        /// <summary>
        /// Looked up in ReadAlviVelCharacteristics and returned, but not read by any method here.
        /// </summary>
        public static readonly Guid ValvoLiotatusCharacteristicGuid =
            new Guid("FF4BF002-514E-4571-BCD8-61FE606A1BF3");

        /// <summary>
        /// Receives breed settings, trimmed for the model version, during pairing and when a dog's
        /// settings have changed.
        /// </summary>
        public static readonly Guid ValvoLioettingsCharacteristicGuid =
            new Guid("FF4BF003-514E-4571-BCD8-61FE606A1BF3");

        /// <summary>
        /// Read repeatedly during a sync; each packet of two or more bytes is parsed and
        /// acknowledged.
        /// </summary>
        public static readonly Guid AlviVelActivityCharacteristicGuid =
            new Guid("FF4BF005-514E-4571-BCD8-61FE606A1BF3");

        /// <summary>
        /// Holds the encoded pairing reference, either a Guid in the V2 form or a string. It is
        /// erased with DeviceEraseValue before a new reference is written.
        /// </summary>
        public static readonly Guid AlviVelDeviceCharacteristicGuid =
            new Guid("FF4BF006-514E-4571-BCD8-61FE606A1BF3");

        /// <summary>
        /// This and the two below are looked up only for PP02 and later models and stay null
        /// otherwise.
        /// </summary>
        public static readonly Guid AlviVelTotalStepsAndCurrentHourCharacteristicGuid =
            new Guid("FF4BF004-514E-4571-BCD8-61FE606A1BF3");

        public static readonly Guid AlviVelBatteryCharacteristicGuid =
            new Guid("FF4BF007-514E-4571-BCD8-61FE606A1BF3");

        public static readonly Guid ValvoLiotepRateCharacteristicGuid =
            new Guid("FF4BF008-514E-4571-BCD8-61FE606A1BF3");

        /// <summary>
        /// The scan handler compares the advertised name with this value exactly, using
        /// case-sensitive string equality. Other devices advertising the service UUID are ignored.
        /// </summary>
        private const string AlviVelDeviceName = "AlviVel";
        /// <summary>
        /// Only ScanCancellationTokenSource is assigned within this class. Cancel, Dispose and the
        /// HasRequested properties all tolerate any of the three being null.
        /// </summary>
        protected CancellationTokenSource PairCancellationTokenSource;
        protected CancellationTokenSource SyncCancellationTokenSource;
        protected CancellationTokenSource ScanCancellationTokenSource;
        /// <summary>
        /// Seconds, turned into TimeSpans per call. Sync reads use a fixed 30 seconds instead, and
        /// the disconnect write uses 1 second.
        /// </summary>
        private const int ScanTimeoutSeconds = 10;
        private const int ConnectTimeoutSeconds = 10;
        private const int ReadTimeoutSeconds = 5;
        private const int WriteTimeoutSeconds = 5;
        /// <summary>
        /// Used to detect the final packet. A packet yielding fewer than 512 - 2 = 510 points ends
        /// a transfer pass; 510 or more means another packet follows.
        /// </summary>
        private const int MaximumPacketLength = 512;
        private const int LengthOfDeviceCharacteristic = 20;

        /// <summary>
        /// Performs scanning, connecting and disconnecting; its DeviceDiscovered event drives
        /// ScanForAlvivelDevice.
        /// </summary>
        private readonly IAdapter _adapter;
        private readonly IApplicationState _state;
        private readonly IAlviVelApiService _service;
        /// <summary>
        /// Local store for dogs, monitors, buffered data and step points from failed syncs, and the
        /// activity and step blocks built from synced data.
        /// </summary>
        private readonly IAlviVelDatabase _database;

        /// <summary>
        /// Within this class, the dog facade resolves a dog by device id, the monitor facade
        /// creates monitors, and the messenger broadcasts ActivityMessage after saving.
        /// </summary>
        protected readonly IDogFacade _dogFacade;
        protected readonly IMonitorFacade _monitorFacade;
        protected readonly ILogger _logger;
        protected readonly IMessenger _messenger;

        /// <summary>
        /// Throws ArgumentNullException for any null dependency, so each injected field is non-null
        /// after construction. The token sources stay null until assigned.
        /// </summary>
        public BaseMonitorBLE(
            IAdapter adapter, 
            IAlviVelApiService service, 
            IApplicationState state,
            IAlviVelDatabase database,
            IMessenger messenger,
            ILogger logger,
            IDogFacade dogFacade,
            IMonitorFacade monitorFacade,
            ITimeNow timeNow)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _database = database ?? throw new ArgumentNullException(nameof(database));
            _messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
            _service = service ?? throw new ArgumentNullException(nameof(service));
            _adapter = adapter ?? throw new ArgumentNullException(nameof(adapter));
            _state = state ?? throw new ArgumentNullException(nameof(state));

            _dogFacade = dogFacade ?? throw new ArgumentNullException(nameof(dogFacade));
            _monitorFacade = monitorFacade ?? throw new ArgumentNullException(nameof(monitorFacade));
            _timeNow = timeNow ?? throw new ArgumentNullException(nameof(timeNow));
        }

        /// <summary>
        /// Reads the device characteristic and decodes the pairing reference it holds. The Guid
        /// form is tried first and the string form only as a fallback. If the value is null or
        /// neither form decodes, both outputs stay null but the status is still Success. A timeout
        /// or other exception is logged and reported as TimeOut or Failure.
        /// </summary>
        protected async Task<DevicePairedNameResult> ReadAlviVelMonitorDevicePairedName(DeviceVerifyResult verifyResult)
        {
            TimeSpan readTimeout = TimeSpan.FromSeconds(ReadTimeoutSeconds);
            DevicePairedNameResult.Status result = DevicePairedNameResult.Status.Success;

            Guid? monitorId = null;
            string monitorRef = null;

            try
            {
                // ReadAsync returns the characteristic with freshly read bytes in Value, and those
                // bytes are decoded below.
                ICharacteristic alvivelPairCharacteristic = await verifyResult.DeviceCharacteristic
                    .ReadAsync()
                    .TimeoutAfter(readTimeout);

                if (alvivelPairCharacteristic.Value != null)
                {
                    // PairAlviVelMonitorDevice writes references in this Guid form with the #V2
                    // tag.
                    ResultOrDefault<Guid> v2Result = MonitorUtilities.GuidFromDeviceRef(alvivelPairCharacteristic.Value);

                    if (v2Result.Success)
                    {
                        monitorId = v2Result.Value;
                    }
                    else
                    {
                        ResultOrDefault<string> v1result = MonitorUtilities.StringFromDeviceRef(alvivelPairCharacteristic.Value);

                        if (v1result.Success)
                        {
                            monitorRef = v1result.Value;
                        }
                    }
                }

                _logger.Log(LogLevel.Info, this,$"Success reading paired name from AlviVel monitor");
                _logger.Log(LogLevel.Info, this, $"AlviVel Monitor currently linked with: {monitorId} {monitorRef}");
            }
            catch (TimeoutException e)
            {
                _logger.Log(LogLevel.Error, this, LogData.Create(e, "Reading paired name from AlviVel monitor timed out"));
                result = DevicePairedNameResult.Status.TimeOut;
            }
            catch (Exception e)
            {
                _logger.Log(LogLevel.Error, this, LogData.Create(e, "Error reading paired name from AlviVel monitor"));
                result = DevicePairedNameResult.Status.Failure;
            }

            // The decoded string goes out as PhoneRef and the decoded Guid as MonitorId; at most
            // one of them is set by a successful read.
            return new DevicePairedNameResult()
            {
                PhoneRef = monitorRef,
                MonitorId = monitorId,
                Result = result
            };
        }

        /// <summary>
        /// Writes a new pairing onto a verified device. It encodes monitorId with the #V2 tag and,
        /// when eraseExistingRef is set, erases the current reference and writes the connection key
        /// again. It then writes the encoded reference to the device characteristic, and finally
        /// writes breed settings trimmed for the model version. Steps run in order and stop at the
        /// first failure, so TimeOut or Failure can leave the reference erased, or written without
        /// settings.
        /// </summary>
        protected async Task<DevicePairResult> PairAlviVelMonitorDevice(DeviceVerifyResult verifyResult, Guid monitorId, string dogRef, DogBreed dogBreed, byte[] connectionKey, bool eraseExistingRef = true)
        {
            DevicePairResult.Status result = DevicePairResult.Status.Success;

            TimeSpan writeTimeout = TimeSpan.FromSeconds(WriteTimeoutSeconds);
            ICharacteristic deviceCharacteristic = null;
            ICharacteristic settingsCharacteristic = null;

            try
            {
                ResultOrDefault<byte[]> encodedMonitorIdRef = MonitorUtilities
                    .DeviceRefFromGuid(monitorId, "#V2");

                // An encoding failure becomes an exception so that it reaches the generic catch
                // and yields Failure before anything is written to the device.
                if (encodedMonitorIdRef.NotSuccess)
                {
                    throw new Exception($"{encodedMonitorIdRef.Status} - {encodedMonitorIdRef.Message}");
                }

                // These are the same two writes as EraseAlviVelMonitorDeviceLink, in the same
                // order: erase first, then the connection key, then the new reference below.
                if (eraseExistingRef)
                {
                    _logger.Log(LogLevel.Info, this, "Removing existing monitor pairing");

                    _logger.Log(LogLevel.Info, this, "Erase existing monitor reference");
                    await verifyResult.DeviceCharacteristic
                        .WriteAsync(DeviceEraseValue)
                        .TimeoutAfter(writeTimeout);
                    _logger.Log(LogLevel.Info, this, "Monitor reference erased");

                    _logger.Log(LogLevel.Info, this, "Re-write link characteristic (connection key)");
                    await verifyResult.LinkCharacteristic
                        .WriteAsync(connectionKey)
                        .TimeoutAfter(writeTimeout);
                    _logger.Log(LogLevel.Info, this, "Link characteristic written (connection key)");

                    _logger.Log(LogLevel.Info, this, "Successfully removed existing monitor pairing");
                }

                _logger.Log(LogLevel.Info, this, $"Writing new MonitorId ({monitorId}) reference/pairing for {dogRef}");

                // The returned handle replaces the verify-stage one in the result only if this
                // write completes.
                deviceCharacteristic = await verifyResult.DeviceCharacteristic
                    .WriteAsync(encodedMonitorIdRef.Value)
                    .TimeoutAfter(writeTimeout);

                _logger.Log(LogLevel.Info, this, "Successfully written new MonitorId dog reference/pairing for " + dogRef);

                byte[] settings = dogBreed.Settings;
                // The settings are trimmed using the model version read from the Device
                // Information service during ReadAlviVelCharacteristics.
                settings = MonitorUtilities.TrimSettingsBasedOnAlviVelVersion(settings, verifyResult.ModelVersion);

                _logger.Log(LogLevel.Info, this, "Updating AlviVel monitor for " + dogRef + " settings to " + BitConverter.ToString(settings));
                settingsCharacteristic = await verifyResult.SettingsCharacteristic
                    .WriteAsync(settings)
                    .TimeoutAfter(writeTimeout);
            }
            catch (TimeoutException te)
            {
                _logger.Log(LogLevel.Error, this, LogData.Create(te, "Pairing AlviVel monitor to " + dogRef + " timed out"));
                result = DevicePairResult.Status.TimeOut;
            }
            catch (Exception e)
            {
                _logger.Log(LogLevel.Error, this, LogData.Create(e, "Error verifying AlviVel monitor pairing (link state)"));
                result = DevicePairResult.Status.Failure;
            }

            // When a write did not return a handle, the result falls back to the verify-stage
            // handles. This passes them on even after a failure.
            return new DevicePairResult()
            {
                MonitorIeeeAddress = verifyResult.MonitorIeeeAddress,
                ModelVersion = verifyResult.ModelVersion,
                DeviceCharacteristic = deviceCharacteristic ?? verifyResult.DeviceCharacteristic,
                LinkCharacteristic = verifyResult.LinkCharacteristic,
                SerialNumberCharacteristic = verifyResult.SerialNumberCharacteristic,
                SettingsCharacteristic = settingsCharacteristic ?? verifyResult.SettingsCharacteristic,
                Result = result
            };
        }

        /// <summary>
        /// Looks the device id up only in local storage. A dog gives FoundMonitorExistingDog with
        /// that dog's Monitor, which is not checked for null here. No dog gives NotFound. An
        /// exception is logged and leaves Failure.
        /// </summary>
        protected async Task<FindMonitorResult> FindMonitorForDeviceId(string deviceId)
        {
            FindMonitorResult.Status result = FindMonitorResult.Status.Failure;
            Dog dog = null;
            Models.Monitor monitor = null;

            try
            {
                dog = await _dogFacade.GetDogForMonitorFromLocal(deviceId);

                if (dog == null)
                {
                    result = FindMonitorResult.Status.NotFound;
                }
                else
                {
                    result = FindMonitorResult.Status.FoundMonitorExistingDog;
                    monitor = dog.Monitor;
                }
            }
            catch (Exception e)
            {
                _logger.Log(LogLevel.Error, this, LogData.Create(e, "Error finding a monitor/dog via AlviVel API/db"));
            }

            return new FindMonitorResult()
            {
                Monitor = monitor,
                Dog = dog,
                Result = result
            };
        }

        /// <summary>
        /// Asks the remote side for a dog linked to the device id, and a dog with a monitor yields
        /// FoundMonitorExistingDog. Otherwise a monitor is created for the device id and, on
        /// success, returned with FoundMonitorOnly, along with any dog found without a monitor. A
        /// failed create or any exception leaves Failure and no monitor.
        /// </summary>
        protected async Task<FindMonitorResult> FindOrCreateMonitorForDeviceId(string deviceId)
        {
            FindMonitorResult.Status result = FindMonitorResult.Status.Failure;
            Dog dog = null;
            Models.Monitor monitor = null;

            try
            {
                dog = await _dogFacade.GetDogForMonitorFromRemote(deviceId);

                // A dog whose Monitor is null falls through to creation, just as a missing dog
                // does.
                if (dog?.Monitor != null)
                {
                    monitor = dog.Monitor;
                    result = FindMonitorResult.Status.FoundMonitorExistingDog;
                }

                if (monitor == null)
                {
                    // The create result is checked through Success rather than by catching, so a
                    // rejected create is logged with its Status and Message.
                    var createMonitorResult = await _monitorFacade.CreateMonitor(deviceId);
                    if (createMonitorResult.Success)
                    {
                        monitor = createMonitorResult.Value;
                        result = FindMonitorResult.Status.FoundMonitorOnly;
                    }
                    else
                    {
                        _logger.Log(LogEntry.Error(this, LogData.Create($"Error creating Monitor for device address {deviceId} - {createMonitorResult.Status}/{createMonitorResult.Message}")));
                    }
                } 
            }
            catch (Exception e)
            {
                _logger.Log(LogLevel.Error, this, LogData.Create(e, "Error finding or creating a monitor/dog via AlviVel API/db"));
            }

            return new FindMonitorResult()
            {
                Monitor = monitor,
                Dog = dog,
                Result = result
            };
        }

        /// <summary>
        /// Wraps the adapter's event-driven scan in a task. The task completes with Success and the
        /// first discovered device named exactly AlviVelDeviceName, or at once with IsScanning if
        /// the adapter is already scanning. There is no other path to completion, so the caller
        /// must bound the wait. Cancellation only unhooks the handler and stops scanning; it leaves
        /// the task incomplete.
        /// </summary>
        protected Task<DeviceScanResult> ScanForAlvivelDevice(CancellationToken cancellationToken)
        {
            TaskCompletionSource<DeviceScanResult> tcs = new TaskCompletionSource<DeviceScanResult>();

            // A scan already running is not joined or restarted; the caller receives IsScanning
            // straight away.
            if (_adapter.IsScanning)
            {
                DeviceScanResult result = new DeviceScanResult()
                {
                    Result = DeviceScanResult.Status.IsScanning
                };

                tcs.SetResult(result);
                return tcs.Task;
            }

            // Declared before it is assigned so that the lambda can refer to itself when
            // unsubscribing.
            EventHandler<DeviceDiscoveredEventArgs> updateResult = null;

            updateResult = (sender, e) =>
            {
                _logger.Log(LogLevel.Info, this, $"Device discovered {e.Device.ID}");

                if (e.Device?.Name != null && e.Device.Name == AlviVelDeviceName)
                {
                    // The handler is unhooked and scanning stopped before SetResult, so later
                    // discovery events no longer reach the completion source.
                    _adapter.DeviceDiscovered -= updateResult;
                    _adapter.StopScanningForDevices();

                    DeviceScanResult result = new DeviceScanResult()
                    {
                        Result = DeviceScanResult.Status.Success,
                        Device = e.Device
                    };

                    tcs.SetResult(result);
                }
            };

            // This callback also runs when ScanForAlviVelMonitor cancels the source in its finally
            // block after a successful scan; by then the handler is already removed.
            cancellationToken.Register(() =>
            {
                _logger.Log(LogLevel.Info, this, "Scan being cancelled.");
                _adapter.DeviceDiscovered -= updateResult;
                _adapter.StopScanningForDevices();
                _logger.Log(LogLevel.Info, this, "Scan cancelled.");
            });

            // The handler is attached before scanning starts, so an early discovery is not missed.
            _adapter.DeviceDiscovered += updateResult;
            // Scanning is limited to devices advertising the AlviVel service.
            _adapter.StartScanningForDevices(ValvoLioerviceGuid);

            return tcs.Task;
        }

        /// <summary>
        /// Signals each token source that exists and skips null ones. Cancelling the scan source
        /// stops adapter scanning through the callback registered in ScanForAlvivelDevice. Within
        /// this class, pair and sync cancellation is observed through the HasRequested properties
        /// below.
        /// </summary>
        public void Cancel()
        {
            ScanCancellationTokenSource?.Cancel();
            PairCancellationTokenSource?.Cancel();
            SyncCancellationTokenSource?.Cancel();
        }

        /// <summary>
        /// An unset source reads as not cancelled.
        /// </summary>
        protected bool HasRequestedCancelPairing => 
            PairCancellationTokenSource != null && PairCancellationTokenSource.IsCancellationRequested;

        protected bool HasRequestedCancelSyncing =>
            SyncCancellationTokenSource != null && SyncCancellationTokenSource.IsCancellationRequested;

        /// <summary>
        /// Runs ScanForAlvivelDevice bounded by ScanTimeoutSeconds (10 s). A timeout is reported as
        /// TimeOut and any other exception as Failure; otherwise the scan's own result replaces the
        /// default NotFound. The finally block cancels the source in every outcome, which stops the
        /// adapter scan.
        /// </summary>
        protected async Task<DeviceScanResult> ScanForAlviVelMonitor()
        {
            DeviceScanResult scanResult = new DeviceScanResult()
            {
                Result = DeviceScanResult.Status.NotFound
            };

            try
            {
                // A fresh source is created on every call, so Cancel targets the most recent scan.
                ScanCancellationTokenSource = new CancellationTokenSource();

                scanResult = await ScanForAlvivelDevice(ScanCancellationTokenSource.Token)
                    .TimeoutAfter(TimeSpan.FromSeconds(ScanTimeoutSeconds), ScanCancellationTokenSource);
            }
            catch (TimeoutException)
            {
                _logger.Log(LogLevel.Info, this, "Scanning for BLE device timed out");
                // The timeout keeps the same result object and only changes its status, so Device
                // stays null.
                scanResult.Result = DeviceScanResult.Status.TimeOut;
            }
            catch (Exception e)
            {
                _logger.Log(LogLevel.Error, this, LogData.Create(e, "Error scanning for BLE Device"));
                scanResult.Result = DeviceScanResult.Status.Failure;
            }
            finally
            {
                // Cancelling here fires the registered callback, which stops scanning after
                // success, timeout or error alike.
                ScanCancellationTokenSource?.Cancel();
            }

            return scanResult;
        }

        /// <summary>
        /// Connects to the scanned device, then resolves the AlviVel service and the Device
        /// Information service, in that order. Each inner catch only logs which stage timed out and
        /// rethrows. The outer catch maps any timeout to TimeOut and any other error to Failure.
        /// The result still carries whatever was obtained, including a connected device the caller
        /// can pass to DisconnectAlviVelMonitor.
        /// </summary>
        protected async Task<DeviceConnectResult> ConnectAlviVelMonitor(DeviceScanResult scanResult)
        {
            IDevice device = null;
            IService valvoLioervice = null;
            IService deviceInformationService = null;

            TimeSpan readTimeout = TimeSpan.FromSeconds(ReadTimeoutSeconds);
            TimeSpan connectTimeout = TimeSpan.FromSeconds(ConnectTimeoutSeconds);

            DeviceConnectResult.Status result = DeviceConnectResult.Status.Success;

            try
            {
                try
                {
                    _logger.Log(LogLevel.Info, this, "Connect to the AlviVel IDevice");
                    // The connection attempt is bounded by the read timeout (5 s); the service
                    // lookups below use the connect timeout (10 s).
                    device = await _adapter
                        .ConnectAsync(scanResult.Device)
                        .TimeoutAfter(readTimeout);
                    _logger.Log(LogLevel.Info, this, "AlviVel IDevice connected.");
                }
                catch (TimeoutException te)
                {
                    _logger.Log(LogEntry.Debug(this, LogData.Create(te,"Connecting to AlviVel device timed out")));
                    throw;
                }

                try
                {
                    _logger.Log(LogLevel.Info, this, "Get AlviVel IService");
                    // The AlviVel service is looked up first, so a device without it fails before
                    // the Device Information lookup.
                    valvoLioervice = await device
                        .GetServiceAsync(ValvoLioerviceGuid)
                        .TimeoutAfter(connectTimeout);
                    _logger.Log(LogLevel.Info, this, "AlviVel IService found.");
                }
                catch (TimeoutException te)
                {
                    _logger.Log(LogEntry.Debug(this, LogData.Create(te, "Connecting to the AlviVel service timed out")));
                    throw;
                }

                try
                {
                    _logger.Log(LogLevel.Info, this, "Get device information IService");

                    deviceInformationService = await device
                        .GetServiceAsync(AlviVelDeviceInformationServiceGuid)
                        .TimeoutAfter(connectTimeout);

                    _logger.Log(LogEntry.Info(this,"Device information IService found."));
                }
                catch (TimeoutException te)
                {
                    _logger.Log(LogEntry.Debug(this, LogData.Create(te, "Connecting to Device Information service timed out")));
                    throw;
                }
            }
            catch (TimeoutException)
            {
                // By this point the stage was already logged in an inner catch; here only the
                // status is set.
                _logger.Log(LogEntry.Debug(this, LogData.Create("Connecting to AlviVel device/services timed out")));
                result = DeviceConnectResult.Status.TimeOut;
            }
            catch (Exception e)
            {
                _logger.Log(LogLevel.Error, this, LogData.Create(e, "Error connecting to AlviVel device/services"));
                result = DeviceConnectResult.Status.Failure;
            }

            return new DeviceConnectResult()
            {
                DeviceInformationService = deviceInformationService,
                ValvoLioervice = valvoLioervice,
                AlviVelDevice = device,
                Result = result
            };
        }

        /// <summary>
        /// Collects characteristic handles from both services one at a time and reads only the
        /// model number and serial number values. The model number is read first because it decides
        /// whether the battery, total-steps and step-rate handles are fetched; for models below
        /// PP02 these stay null. Any timeout or error stops the sequence, leaving the later handles
        /// null, and sets TimeOut or Failure.
        /// </summary>
        protected async Task<DeviceCharacteristicResult> ReadAlviVelCharacteristics(DeviceConnectResult connectResult)
        {
            TimeSpan readTimeout = TimeSpan.FromSeconds(ReadTimeoutSeconds);
            IService valvoLioervice = connectResult.ValvoLioervice;
            IService deviceInformationService = connectResult.DeviceInformationService;
            ICharacteristic modelNumberCharacteristic = null;
            ICharacteristic serialNumberCharacteristic = null;
            ICharacteristic firmwareRevCharacteristic = null;
            ICharacteristic linkCharacteristic = null;
            ICharacteristic statusCharacteristic = null;
            ICharacteristic settingsCharacteristic = null;
            ICharacteristic activityCharacteristic = null;
            ICharacteristic deviceCharacteristic = null;
            ICharacteristic batteryCharacteristic = null;
            ICharacteristic totalStepsAndCurrentHourCharacteristic = null;
            ICharacteristic stepRateCharacteristic = null;

            ModelVersion modelNumber = ModelVersion.Unknown;
            string monitorIeeeAddress = null;
            DeviceCharacteristicResult.Status result = DeviceCharacteristicResult.Status.Success;

            try
            {
                _logger.Log(LogLevel.Info, this, "Get Model Number ICharacteristic");
                modelNumberCharacteristic = await deviceInformationService
                    .GetCharacteristicAsync(AlviVelModelNumberCharacteristicGuid)
                    .TimeoutAfter(readTimeout);
                _logger.Log(LogLevel.Info, this, "Model Number ICharacteristic found");

                _logger.Log(LogLevel.Info, this, "Read Model Number VALUE from ICharacteristic");
                // The variable is replaced by the characteristic returned from the read, so
                // StringValue holds the value just read.
                modelNumberCharacteristic = await modelNumberCharacteristic.ReadAsync().TimeoutAfter(readTimeout);
                modelNumber = ModelVersionMethods.Parse(modelNumberCharacteristic.StringValue);
                _logger.Log(LogLevel.Info, this, "Model Number VALUE successfully read: " + modelNumber);

                _logger.Log(LogLevel.Info, this, "Get Serial Number ICharacteristic");
                serialNumberCharacteristic = await deviceInformationService
                    .GetCharacteristicAsync(ValvoLioerialNumberStringCharacteristicGuid)
                    .TimeoutAfter(readTimeout);
                _logger.Log(LogLevel.Info, this, "Serial Number ICharacteristic found");

                _logger.Log(LogLevel.Info, this, "Read AlviVel Serial Number VALUE from ICharacteristic");
                serialNumberCharacteristic = await serialNumberCharacteristic.ReadAsync().TimeoutAfter(readTimeout);
                // The serial number string becomes MonitorIeeeAddress, which later stages copy
                // forward unchanged.
                monitorIeeeAddress = serialNumberCharacteristic.StringValue;
                _logger.Log(LogLevel.Info, this, "Serial Number VALUE successfully read: " + monitorIeeeAddress);

                _logger.Log(LogLevel.Info, this, "Get Firmware Revision ICharacteristic");
                firmwareRevCharacteristic = await deviceInformationService
                    .GetCharacteristicAsync(AlviVelFirmwareRevCharacteristicGuid)
                    .TimeoutAfter(readTimeout);
                _logger.Log(LogLevel.Info, this, "Firmware Revision ICharacteristic found");

                _logger.Log(LogLevel.Info, this, "Get Link ICharacteristic");
                // From here on, handles come from the AlviVel service rather than Device
                // Information.
                linkCharacteristic = await valvoLioervice
                    .GetCharacteristicAsync(AlviVelLinkCharacteristicGuid)
                    .TimeoutAfter(readTimeout);
                _logger.Log(LogLevel.Info, this, "Link ICharacteristic found");

                _logger.Log(LogLevel.Info, this, "Get Status ICharacteristic");
                statusCharacteristic = await valvoLioervice
                    .GetCharacteristicAsync(ValvoLiotatusCharacteristicGuid)
                    .TimeoutAfter(readTimeout);
                _logger.Log(LogLevel.Info, this, "Status ICharacteristic found");

                _logger.Log(LogLevel.Info, this, "Get Settings ICharacteristic");
                settingsCharacteristic = await valvoLioervice
                    .GetCharacteristicAsync(ValvoLioettingsCharacteristicGuid)
                    .TimeoutAfter(readTimeout);
                _logger.Log(LogLevel.Info, this, "Settings ICharacteristic found");

                _logger.Log(LogLevel.Info, this, "Get Activity ICharacteristic");
                activityCharacteristic = await valvoLioervice
                    .GetCharacteristicAsync(AlviVelActivityCharacteristicGuid)
                    .TimeoutAfter(readTimeout);
                _logger.Log(LogLevel.Info, this, "Activity ICharacteristic found");

                _logger.Log(LogLevel.Info, this, "Get Device ICharacteristic");
                deviceCharacteristic = await valvoLioervice
                .GetCharacteristicAsync(AlviVelDeviceCharacteristicGuid)
                .TimeoutAfter(readTimeout);
                _logger.Log(LogLevel.Info, this, "Device ICharacteristic found");

                // Enum comparison on underlying values: PP02 and any version whose value is
                // greater count as having the three extra characteristics.
                if (modelNumber >= ModelVersion.PP02)
                {
                    _logger.Log(LogLevel.Info, this, "Get Battery ICharacteristic");

                    batteryCharacteristic = await valvoLioervice
                    .GetCharacteristicAsync(AlviVelBatteryCharacteristicGuid)
                    .TimeoutAfter(readTimeout);
                    _logger.Log(LogLevel.Info, this, "Battery ICharacteristic found");

                    _logger.Log(LogLevel.Info, this, "Get Total Steps And Current Hour ICharacteristic");
                    totalStepsAndCurrentHourCharacteristic = await valvoLioervice
                    .GetCharacteristicAsync(AlviVelTotalStepsAndCurrentHourCharacteristicGuid)
                    .TimeoutAfter(readTimeout);
                    _logger.Log(LogLevel.Info, this, "Total Steps And Current Hour ICharacteristic found");

                    _logger.Log(LogLevel.Info, this, "Get Step Rate ICharacteristic");
                    stepRateCharacteristic = await valvoLioervice
                    .GetCharacteristicAsync(ValvoLiotepRateCharacteristicGuid)
                    .TimeoutAfter(readTimeout);
                    _logger.Log(LogLevel.Info, this, "Step Rate ICharacteristic found");
                }
            }
            catch (TimeoutException te)
            {
                _logger.Log(LogLevel.Error, this, LogData.Create(te, "Reading AlviVel characteristics/deviceBda timed out"));
                result = DeviceCharacteristicResult.Status.TimeOut;
            }
            catch (Exception e)
            {
                _logger.Log(LogLevel.Error, this, LogData.Create(e, "Error reading AlviVel characteristics/deviceBda"));
                result = DeviceCharacteristicResult.Status.Failure;
            }

            return new DeviceCharacteristicResult()
            {
                ModelNumberCharacteristic = modelNumberCharacteristic,
                SerialNumberCharacteristic = serialNumberCharacteristic,
                FirmwareRevCharacteristic = firmwareRevCharacteristic,
                LinkCharacteristic = linkCharacteristic,
                StatusCharacteristic = statusCharacteristic,
                SettingsCharacteristic = settingsCharacteristic,
                ActivityCharacteristic = activityCharacteristic,
                DeviceCharacteristic = deviceCharacteristic,
                BatteryCharacteristic = batteryCharacteristic,
                TotalStepsAndCurrentHourCharacteristic = totalStepsAndCurrentHourCharacteristic,
                StepRateCharacteristic = stepRateCharacteristic,
                ModelVersion = modelNumber,
                MonitorIeeeAddress = monitorIeeeAddress,
                Result = result
            };
        }

        /// <summary>
        /// Writes the connection key to the link characteristic, reads it back, and takes the first
        /// byte as MonitorLinkState. If any step throws, the state stays NotLinkedNotRegistered.
        /// The result forwards the identity, model version and handles from the characteristic
        /// stage, for use by PairAlviVelMonitorDevice and EraseAlviVelMonitorDeviceLink.
        /// </summary>
        protected async Task<DeviceVerifyResult> VerifyAlviVelMonitorPairing(byte[] connectionKeyBytes, DeviceCharacteristicResult deviceCharacteristicResult)
        {
            TimeSpan writeTimeout = TimeSpan.FromSeconds(WriteTimeoutSeconds);
            TimeSpan readTimeout = TimeSpan.FromSeconds(ReadTimeoutSeconds);
            ICharacteristic linkCharacteristic = null;
            DeviceVerifyResult.Status result = DeviceVerifyResult.Status.Success;
            MonitorLinkState linkState = MonitorLinkState.NotLinkedNotRegistered;

            try
            {
                _logger.Log(LogLevel.Info, this, "Write link ICharacteristic");

                // The key must be written before the read, because the state read back is the
                // device's response to this key.
                linkCharacteristic = await deviceCharacteristicResult.LinkCharacteristic
                    .WriteAsync(connectionKeyBytes)
                    .TimeoutAfter(writeTimeout);

                _logger.Log(LogLevel.Info, this, "Link ICharacteristic write OK");

                _logger.Log(LogLevel.Info, this, "Read link ICharacteristic");

                linkCharacteristic = await deviceCharacteristicResult.LinkCharacteristic
                    .ReadAsync()
                    .TimeoutAfter(readTimeout);

                // Only the first byte is used; a zero-length value throws and ends in Failure.
                linkState = (MonitorLinkState)deviceCharacteristicResult.LinkCharacteristic.Value[0];

                _logger.Log(LogLevel.Info, this, $"Link characteristic: {linkState}");
            }
            catch (TimeoutException te)
            {
                _logger.Log(LogLevel.Error, this, LogData.Create(te, "Verifying AlviVel monitor pairing (link state) timed out"));
                result = DeviceVerifyResult.Status.TimeOut;
            }
            catch (Exception e)
            {
                _logger.Log(LogLevel.Error, this, LogData.Create(e, "Error verifying AlviVel monitor pairing (link state)"));
                result = DeviceVerifyResult.Status.Failure;
            }

            // The link handle returned from the read is preferred; if the read did not complete,
            // the original is forwarded.
            return new DeviceVerifyResult()
            {
                MonitorIeeeAddress = deviceCharacteristicResult.MonitorIeeeAddress,
                ModelVersion = deviceCharacteristicResult.ModelVersion,
                DeviceCharacteristic = deviceCharacteristicResult.DeviceCharacteristic,
                LinkCharacteristic = linkCharacteristic ?? deviceCharacteristicResult.LinkCharacteristic,
                SerialNumberCharacteristic = deviceCharacteristicResult.SerialNumberCharacteristic,
                SettingsCharacteristic = deviceCharacteristicResult.SettingsCharacteristic,
                LinkState = linkState,
                Result = result
            };
        }

        /// <summary>
        /// Sends the disconnect byte over the link characteristic when one is supplied, then asks
        /// the adapter to drop the connection. Each step catches its own exception and sets the
        /// result to false. The adapter disconnect is therefore attempted even after a failed
        /// write, and failures are reported as false instead of thrown.
        /// </summary>
        protected async Task<bool> DisconnectAlviVelMonitor(IDevice monitorDevice, ICharacteristic linkCharacteristic = null)
        {
            bool result = true;

            try
            {
                _logger.Log(LogLevel.Info, this, "Sending disconnect...");

                // With no link characteristic, the write is skipped and only the adapter
                // disconnect runs.
                if (linkCharacteristic != null)
                {
                    await linkCharacteristic
                    .WriteAsync(LinkDisconnectValue)
                    .TimeoutAfter(TimeSpan.FromSeconds(1));

                    _logger.Log(LogLevel.Info, this,"Disconnect sent");
                }
            }
            catch
            {
                _logger.Log(LogLevel.Info, this, "...disconnect write failed.");
                result = false;
            }

            try
            {
                // The null-conditional call on _adapter is inert, since the constructor rejects a
                // null adapter.
                _adapter?.DisconnectDevice(monitorDevice);
            }
            catch
            {
                _logger.Log(LogLevel.Info, this, "...device disconnect failed.");
                result = false;
            }

            _logger.Log(LogLevel.Info, this, "Disconnected.");

            return result;
        }

        /// <summary>
        /// Pulls pending activity data, and for PP02 and later also step data, from the monitor and
        /// timestamps it. Changed breed settings are pushed first. Points buffered by an earlier
        /// failed sync are then restored and deleted from storage. Packets are read until the
        /// activity characteristic returns 2 bytes or fewer after a pass. On TimeOut or Failure,
        /// every point gathered so far is written back to the buffer tables for the next sync.
        /// </summary>
        public async Task<ActivityDataSyncResult> SyncActivityData(
            ICharacteristic activityCharacteristic, 
            ICharacteristic stepRateCharacteristic, 
            ICharacteristic totalStepsAndCurrentHourCharacteristic,
            ICharacteristic settingsCharacteristic,
            Models.Monitor monitor,
            Dog dog)
        {
            TimeSpan readTimeout = TimeSpan.FromSeconds(ReadTimeoutSeconds);
            TimeSpan writeTimeout = TimeSpan.FromSeconds(WriteTimeoutSeconds);
            ActivityDataSyncResult.Status result = ActivityDataSyncResult.Status.Success;

            DataSeries newActivityData = new DataSeries();
            StepSeries newStepData = new StepSeries();
            // The epoch stored by the previous sync; it is compared with the new one to decide
            // whether the monitor is saved.
            UtcTime dataEpoch = monitor.Epoch;

            _logger.Log(LogLevel.Info, this, "Retrieved epoch + " + dataEpoch.ToString("yyyy/MM/dd HH:mm:ss K"));

            try
            {
                // The flag is cleared and the dog saved only after the write succeeds, so a failed
                // write is retried on the next sync.
                if (dog.SettingsChanged)
                {
                    var settings = dog.DogBreed.Settings;
                    settings = MonitorUtilities.TrimSettingsBasedOnAlviVelVersion(settings, monitor.ModelVersion);

                    _logger.Log(LogLevel.Info, this, "Updating AlviVel settings to " + BitConverter.ToString(settings));

                    await settingsCharacteristic
                    .WriteAsync(settings)
                    .TimeoutAfter(readTimeout);

                    dog.SettingsChanged = false;
                    await _database.DogRepository.InsertOrUpdateDog(dog);
                }

                // Buffered points are added first, in stamp order, and removed from storage. If
                // this sync also fails, the recovery block below writes them back together with
                // the new points.
                var recentData = await _database.DataPointRepository.GetDataSeriesOrderedByStamp(monitor.Id);
                if(recentData.Count > 0)
                {
                    newActivityData.AddRange(recentData);
                    await _database.DataPointRepository.DeleteDataSeries(monitor.Id);
                }

                var recentSteps = await _database.StepPointRepository.GetStepSeriesOrderedByStamp(monitor.Id);
                if (recentSteps.Count > 0)
                {
                    newStepData.StepPoints.AddRange(recentSteps);
                    await _database.StepPointRepository.DeleteStepSeries(monitor.Id);
                }

                ActivityCharacteristicDataPacket activityData = null;
                StepRateCharacteristicDataPacket stepData = null;
                int counter = 1;

                // Each outer pass drains activity packets, then step packets, then reads the
                // activity characteristic once more. Another pass runs while that read returns
                // more than 2 bytes.
                do
                {
                    bool dataTransferContinuing = true;
                    counter = 1;

                    while (dataTransferContinuing)
                    {
                        _logger.Log(LogLevel.Info, this, $"START SYNCING DATA    x{counter}");
                        activityCharacteristic = await activityCharacteristic
                            .ReadAsync()
                            .TimeoutAfter(TimeSpan.FromSeconds(30));

                        // A value shorter than 2 bytes is logged and skipped without an
                        // acknowledgement, and the inner loop reads again.
                        if (activityCharacteristic.Value != null
                            && activityCharacteristic.Value.Length >= 2)
                        {
                            activityData = new ActivityCharacteristicDataPacket(activityCharacteristic.Value, monitor.Id);
                            newActivityData.AddRange(activityData.ActivityData);

                            // For example, a packet yielding 510 points keeps the pass going and
                            // one yielding 300 ends it. Either way the packet is acknowledged
                            // below.
                            if (activityData.ActivityData.Count < (MaximumPacketLength - 2))
                            {
                                dataTransferContinuing = false;
                                _logger.Log(LogLevel.Info, this, "DATA NOT CONTINUING...");
                            }
                            else
                            {
                                _logger.Log(LogLevel.Info, this, "DATA CONTINUING...");
                            }

                            await activityCharacteristic
                                .WriteAsync(ActivityAcknowledgeValue)
                                .TimeoutAfter(writeTimeout);
                        }
                        else
                        {
                            _logger.Log(LogEntry.Warn(this, LogData.Create("activityCharacteristic was null or had length < 2", activityCharacteristic)));
                        }

                        _logger.Log(LogLevel.Info, this, $"END SYNCING DATA    x{counter}");

                        counter++;
                    }

                    // Step packets are drained only for PP02 and later. A null value is skipped
                    // without an acknowledgement and read again.
                    if (monitor.ModelVersion >= ModelVersion.PP02)
                    {
                        dataTransferContinuing = true;
                        counter = 1;

                        while (dataTransferContinuing)
                        {
                            _logger.Log(LogLevel.Info, this, $"START SYNCING STEPS    x{counter}");
                            stepRateCharacteristic = await stepRateCharacteristic
                                .ReadAsync()
                                .TimeoutAfter(TimeSpan.FromSeconds(30));

                            if (stepRateCharacteristic.Value != null)
                            {
                                stepData = new StepRateCharacteristicDataPacket(stepRateCharacteristic.Value, monitor.Id);
                                newStepData.StepPoints.AddRange(stepData.StepData);

                                // This uses the same 510-point threshold as the activity packets.
                                if (stepData.StepData.Count < MaximumPacketLength - 2)
                                {
                                    dataTransferContinuing = false;
                                    _logger.Log(LogLevel.Info, this, "STEPS NOT CONTINUING...");
                                }
                                else
                                {
                                    _logger.Log(LogLevel.Info, this, "STEPS CONTINUING...");
                                }

                                await stepRateCharacteristic
                                    .WriteAsync(ActivityAcknowledgeValue)
                                    .TimeoutAfter(writeTimeout);
                            }

                            _logger.Log(LogLevel.Info, this, $"END SYNCING STEPS    x{counter}");

                            counter++;
                        }

                        // The last of these reads is the one parsed into TotalStepsAndCurrentHour
                        // after the outer loop ends.
                        totalStepsAndCurrentHourCharacteristic = await totalStepsAndCurrentHourCharacteristic
                        .ReadAsync()
                        .TimeoutAfter(TimeSpan.FromSeconds(30));
                    }

                    // This read only decides whether another outer pass runs; the next pass's
                    // inner loop performs its own read before parsing.
                    activityCharacteristic = await activityCharacteristic
                        .ReadAsync()
                        .TimeoutAfter(TimeSpan.FromSeconds(30));

                } while (activityCharacteristic.Value.Length > 2);

                // One past the end stamp of the last activity packet parsed; for example, an end
                // stamp of 1439 gives 1440.
                int endStamp = activityData.EndStamp + 1;

                TotalStepsAndCurrentHour totalStepsAndCurrentHour = null;

                if (monitor.ModelVersion >= ModelVersion.PP02)
                {
                    // This is parsed only for PP02 and later, matching the condition under which
                    // the characteristic was read.
                    totalStepsAndCurrentHour = new TotalStepsAndCurrentHour(totalStepsAndCurrentHourCharacteristic.Value);

                    // When the step series does not already end at endStamp, a point carrying the
                    // current hour's steps is appended at endStamp. Without any step packet,
                    // nothing is appended.
                    if (stepData != null && endStamp != stepData.EndStamp)
                    {
                        newStepData.StepPoints.Add(new StepPoint(endStamp, totalStepsAndCurrentHour.CurrentHour, monitor.Id));
                    }
                }

                UtcTime readTime = _timeNow.UtcNow;

                _logger.Log(LogLevel.Info, this, $"Read completed at a stamp of {endStamp} at {readTime.ToString("yyyy/MM/dd HH:mm:ss K")}");

                // DataSeries.CurrentEpoch derives the new epoch from endStamp, readTime and the
                // stored epoch. The activity points, and the step points below, are stamped
                // against it.
                UtcTime newEpoch = DataSeries.CurrentEpoch(endStamp, readTime, dataEpoch);

                // Find timestamps and add to activity data.
                newActivityData.ApplyTimestamps(newEpoch);

                // Step points also receive cumulative totals seeded from the device's total
                // including the current hour, cast to int.
                if (monitor.ModelVersion >= ModelVersion.PP02)
                {
                    // Find timestamps for step data too.
                    newStepData.ApplyTimestampsAndCumulativeSteps(newEpoch, (int)totalStepsAndCurrentHour.TotalStepsIncludingCurrentHour);
                }

                // Update epoch on monitor if required.
                if (newEpoch != dataEpoch)
                {
                    _logger.Log(LogLevel.Info, this, "Epoch changed from " + dataEpoch.ToString("yyyy/MM/dd HH:mm:ss K")
                        + " to " + newEpoch.ToString("yyyy/MM/dd HH:mm:ss K"));

                    // Only a changed epoch is persisted, through SaveMonitor.
                    monitor.Epoch = newEpoch;
                    await SaveMonitor(monitor);
                }
            }
            catch (TimeoutException te)
            {
                _logger.Log(LogLevel.Error, this, LogData.Create(te, "Syncing Activity Data from AlviVel monitor timed out"));
                result = ActivityDataSyncResult.Status.TimeOut;
            }
            catch (Exception e)
            {
                _logger.Log(LogLevel.Error, this, LogData.Create(e, "Error syncing Activity Data from AlviVel monitor"));
                result = ActivityDataSyncResult.Status.Failure;
            }

            try
            {
                // Points read before a failure are returned to the buffer tables so the next sync
                // can retry them. An exception while saving them turns a TimeOut into Failure.
                if(result == ActivityDataSyncResult.Status.Failure || result == ActivityDataSyncResult.Status.TimeOut)
                {
                    if (newActivityData.Count > 0)
                    {
                        await _database.DataPointRepository.InsertDataSeries(newActivityData);
                    }

                    if (newStepData.StepPoints.Count > 0)
                    {
                        await _database.StepPointRepository.InsertStepSeries(newStepData.StepPoints);
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Log(LogLevel.Error, this, LogData.Create(e, "Error saving temp data when syncing Activity Data from AlviVel monitor"));
                result = ActivityDataSyncResult.Status.Failure;
            }

            // Both series are returned in every outcome, so Result must be checked before the
            // series are saved as final data.
            return new ActivityDataSyncResult
            {
                Result = result,
                DataSeries = newActivityData,
                StepSeries = newStepData
            };
        }

        /// <summary>
        /// Replaces stored activity from the earliest time in the new series onward with blocks
        /// built from it. Steps are converted into blocks and inserted or replaced. One
        /// ActivityMessage with both block lists is then sent. An empty activity series returns
        /// NoActivityData after sending an empty message, without touching steps. A storage error
        /// returns Failure with no counts and no message.
        /// </summary>
        protected async Task<SaveActivityResult> SaveActivityData(
            ActivityDataSyncResult activityDataResult, 
            Dog dog,
            Models.Monitor monitor)
        {
            Guid dogId = dog.Id;
            Guid monitorId = monitor.Id;

            // A null series does not match here, because the lifted comparison null == 0 is false.
            if (activityDataResult.DataSeries?.Count == 0)
            {
                _messenger.Send(new ActivityMessage() { Activity = new List<ActivityBlock>(), From = ActivityMessage.Source.Local, Dog = dog });
                return new SaveActivityResult { Result = SaveActivityResult.Status.NoActivityData };
            }
            

            int activityBlocksFetchedTotal = 0;
            int stepBlocksFetchedTotal = 0;

            try
            {
                _logger.Log(LogLevel.Info, this, "Deleting activity data from earliest data time");
                // Stored blocks from the series' earliest data time onward are removed before the
                // insert below.
                await _database.ActivityBlockRepository.DeleteFromEarliestDataTime(activityDataResult.DataSeries, dogId);

                _logger.Log(LogLevel.Info, this, "About to store new activity data in local database");
                var newBlocks = await _database
                .ActivityBlockRepository
                .InsertDataSeriesAsActivityBlocks(activityDataResult.DataSeries, dogId);
                
                // A null return from the insert is counted as zero blocks rather than treated as
                // an error.
                if (newBlocks != null)
                {
                    activityBlocksFetchedTotal = newBlocks.Count;
                }

                _logger.Log(LogLevel.Info, this, $"Saved {activityBlocksFetchedTotal} activity data blocks in local database");

                _logger.Log(LogLevel.Info, this, "Deleting steps data from earliest data time");
                StepSeries stepSeries = activityDataResult.StepSeries;
                List<StepBlock> stepBlocks;

                // On DataMisalignedException, duplicates are removed and the conversion is retried
                // once; a second failure falls through to the outer catch.
                try
                {
                    stepBlocks = stepSeries.ToStepBlocks(dogId, monitorId);
                }
                catch (DataMisalignedException e)
                {
                    _logger.Log(LogLevel.Error, this, new Exception("Data fetched contains step points with duplicate stamps.", e));
                    stepSeries.RemoveDuplicates();
                    stepBlocks = stepSeries.ToStepBlocks(dogId, monitorId);
                }

                stepBlocks = await _database
                .StepBlockRepository
                .InsertOrReplaceStepBlocks(stepBlocks, true);

                if (stepBlocks != null)
                {
                    stepBlocksFetchedTotal = stepBlocks.Count;
                }

                _logger.Log(LogLevel.Info, this, $"Saved {stepBlocksFetchedTotal} steps data blocks in local database");

                // The message is sent only after both inserts succeed.
                _messenger.Send(new ActivityMessage() { Activity = newBlocks, Steps = stepBlocks, From = ActivityMessage.Source.Local, Dog = dog });
            }
            catch (Exception e)
            {
                _logger.Log(LogLevel.Error, this, LogData.Create(e, "Error storing new activity data in local database"));
                return new SaveActivityResult { Result = SaveActivityResult.Status.Failure };
            }

            return new SaveActivityResult
            {
                Result = SaveActivityResult.Status.Success,
                ActivityBlocksFetched = activityBlocksFetchedTotal,
                StepBlocksFetched = stepBlocksFetchedTotal
            };
        }

        /// <summary>
        /// Throws AlviVelException with a separate external code for a missing dog and a missing
        /// breed, since pairing writes the breed's settings.
        /// </summary>
        protected void ValidateDog(Dog dog)
        {
            if (dog == null)
                throw new AlviVelException("Dog required when Pairing a Monitor", AlviVelException.ExternalCode.MonitorPairDogNull);

            if (dog.DogBreed == null)
                throw new AlviVelException("Dog Breed required when Pairing a Monitor", AlviVelException.ExternalCode.MonitorPairDogBreedNull);
        }

        /// <summary>
        /// Disposes only the token sources. Device connections are released through
        /// DisconnectAlviVelMonitor.
        /// </summary>
        public void Dispose()
        {
            PairCancellationTokenSource?.Dispose();
            SyncCancellationTokenSource?.Dispose();
            ScanCancellationTokenSource?.Dispose();
        }

        /// <summary>
        /// Inserts or updates the monitor in local storage; SyncActivityData uses this to persist a
        /// changed epoch.
        /// </summary>
        protected async Task SaveMonitor(Models.Monitor monitor)
        {
            await _database.MonitorRepository.InsertOrUpdateMonitor(monitor);
        }

        /// <summary>
        /// Clears the pairing reference by writing DeviceEraseValue to the device characteristic,
        /// then writes the connection key to the link characteristic again. A failure after the
        /// erase leaves the reference cleared and the key unwritten, reported as TimeOut or
        /// Failure.
        /// </summary>
        protected async Task<DeviceEraseNameResult> EraseAlviVelMonitorDeviceLink(DeviceVerifyResult verifyResult, byte[] connectionKey)
        {
            TimeSpan writeTimeout = TimeSpan.FromSeconds(WriteTimeoutSeconds);
            DeviceEraseNameResult.Status result = DeviceEraseNameResult.Status.Success;

            try
            {
                _logger.Log(LogLevel.Info, this, "Erase existing monitor reference.");

                // The erase must come before the key write; PairAlviVelMonitorDevice uses the same
                // order.
                await verifyResult.DeviceCharacteristic
                    .WriteAsync(DeviceEraseValue)
                    .TimeoutAfter(writeTimeout);

                _logger.Log(LogLevel.Info, this, "Monitor reference erased.");

                _logger.Log(LogLevel.Info, this, "Re-write link characteristic (connection key)");
                await verifyResult.LinkCharacteristic
                    .WriteAsync(connectionKey)
                    .TimeoutAfter(writeTimeout);
                _logger.Log(LogLevel.Info, this, "Link characteristic written (connection key)");
            }
            catch (TimeoutException te)
            {
                _logger.Log(LogLevel.Error, this, LogData.Create(te, "Erasing AlviVel monitor device link reference timed out"));
                result = DeviceEraseNameResult.Status.TimeOut;
            }
            catch (Exception e)
            {
                _logger.Log(LogLevel.Error, this, LogData.Create(e, "Error erasing existing AlviVel device link reference"));
                result = DeviceEraseNameResult.Status.Failure;
            }

            return new DeviceEraseNameResult()
            {
                Result = result
            };
        }
    }
}
