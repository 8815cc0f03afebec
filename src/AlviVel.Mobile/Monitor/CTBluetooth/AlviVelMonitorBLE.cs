/*
 * Drives pairing, re-pairing, syncing and erasing of a monitor over Bluetooth LE, turning each
 * low-level step result from the base class into one BaseMonitorResult status for the caller. Each
 * operation goes through OpenConnection (scan, connect, read characteristics), then does its own
 * steps inside a try whose finally calls CloseConnection. A private MonitorConnection carries the
 * device, the characteristics and the current link characteristic between these steps. The verify
 * step replaces that link characteristic, so the later disconnect uses the one verification
 * returned. Progress goes out as MonitorStatusMessage through the messenger, and the dog is
 * attached to each message once it is known.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CambridgeThinking.BluetoothLE;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.Facades.Dogs;
using AlviVel.Mobile.Facades.Monitor;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.State;

namespace AlviVel.Mobile.Monitor.CTBluetooth
{
    /// <summary>
    /// Pairs, syncs and unpairs the AlviVel monitor nearby. Each operation scans for the monitor,
    /// connects, reads its characteristics and checks the link with the monitor's connection key
    /// before it does its own part, reports its progress through MonitorStatusMessage and always
    /// disconnects at the end.
    /// </summary>
    public class AlviVelMonitorBLE : BaseMonitorBLE, IMonitor
    {
        /// <summary>
        /// Keeps no state of its own. Every dependency goes to the base class, whose _messenger,
        /// _logger, _dogFacade and _monitorFacade the methods below use.
        /// </summary>
        public AlviVelMonitorBLE(
            IAdapter adapter,
            IAlviVelApiService service,
            IApplicationState state,
            IAlviVelDatabase database,
            IMessenger messenger,
            ILogger logger,
            IDogFacade dogFacade,
            IMonitorFacade monitorFacade,
            ITimeNow timeNow)
            : base(adapter, service, state, database, messenger, logger, dogFacade, monitorFacade, timeNow)
        {
        }

        /// <summary>
        /// Soft pair: when the monitor is worn by another dog or linked to another device, it
        /// returns an AlreadyPaired status for the user to decide, instead of taking the monitor.
        /// </summary>
        public Task<MonitorPairResult> Pair(Dog dog) => PairMonitor(dog, isHardPair: false);

        /// <summary>
        /// Pairs even when the monitor is linked elsewhere: the old link is erased and the monitor
        /// is taken from the dog that had it.
        /// </summary>
        public Task<MonitorPairResult> RePair(Dog dog) => PairMonitor(dog, isHardPair: true);

        /// <summary>
        /// The dog is found from the address the monitor reports, not chosen by the caller. After
        /// the link is verified with that monitor's key and the paired name is checked, activity is
        /// read and saved. Only a run that reaches the end returns the counts of fetched activity
        /// and step blocks.
        /// </summary>
        public async Task<MonitorSyncResult> Sync()
        {
            SyncCancellationTokenSource = new CancellationTokenSource();
            SendStatus(MonitorStatusMessage.Status.Started);

            // The cancel check is passed as a delegate, so OpenConnection reads the flag again
            // after each stage instead of once.
            var connection = await OpenConnection(() => HasRequestedCancelSyncing);
            // Returning outside the try is fine here: when opening fails, OpenConnection has
            // already closed anything it connected.
            if (connection.Failed.HasValue)
            {
                return new MonitorSyncResult { Result = connection.Failed.Value };
            }

            try
            {
                // The lookup key is the IEEE address read from the monitor's characteristics.
                var found = await FindMonitorForDeviceId(connection.Characteristics.MonitorIeeeAddress);
                if (found.Result == FindMonitorResult.Status.Failure)
                {
                    return new MonitorSyncResult { Result = BaseMonitorResult.Status.Failure };
                }

                // A monitor that none of this user's dogs wears cannot be synced; it has to be
                // paired first.
                if (found.Result == FindMonitorResult.Status.NotFound || found.Monitor == null)
                {
                    return new MonitorSyncResult { Result = BaseMonitorResult.Status.NotOwner };
                }

                var dog = found.Dog;
                var monitor = found.Monitor;
                SendStatus(MonitorStatusMessage.Status.FoundDog, dog);

                SendStatus(MonitorStatusMessage.Status.Verifying, dog);
                // Verification uses the connection key stored for this monitor. The link
                // characteristic it returns is stored before the result is checked, so even a
                // failed verify is disconnected with it.
                var verify = await VerifyAlviVelMonitorPairing(monitor.ConnectionKeyBytes, connection.Characteristics);
                connection.LinkCharacteristic = verify.LinkCharacteristic;
                if (verify.Result != DeviceVerifyResult.Status.Success)
                {
                    return new MonitorSyncResult { Result = ToMonitorStatus(verify.Result), Dog = dog };
                }

                // Verification can succeed while the monitor reports a link to another device.
                // Syncing is refused then, with the same status as a name that points to another
                // monitor record.
                if (verify.LinkState == MonitorLinkState.LinkedToAnotherDevice)
                {
                    return new MonitorSyncResult { Result = BaseMonitorResult.Status.LinkedToAnotherDog, Dog = dog };
                }

                // A second ownership check. When the paired name read from the monitor carries a
                // monitor id, that id must match the record found by address. A name without an id
                // passes.
                var pairedName = await ReadAlviVelMonitorDevicePairedName(verify);
                if (pairedName.HasMonitorId && pairedName.MonitorId != monitor.Id)
                {
                    return new MonitorSyncResult { Result = BaseMonitorResult.Status.LinkedToAnotherDog, Dog = dog };
                }

                // The last cancel check in this method before data transfer starts.
                if (HasRequestedCancelSyncing)
                {
                    return new MonitorSyncResult { Result = BaseMonitorResult.Status.Failure, Dog = dog };
                }

                SendStatus(MonitorStatusMessage.Status.Syncing, dog);
                var activity = await SyncActivityData(
                    connection.Characteristics.ActivityCharacteristic,
                    connection.Characteristics.StepRateCharacteristic,
                    connection.Characteristics.TotalStepsAndCurrentHourCharacteristic,
                    connection.Characteristics.SettingsCharacteristic,
                    monitor,
                    dog);

                // Only TimeOut keeps its own status; every other non-Success status becomes
                // Failure.
                if (activity.Result != ActivityDataSyncResult.Status.Success)
                {
                    return new MonitorSyncResult
                    {
                        Result = activity.Result == ActivityDataSyncResult.Status.TimeOut
                            ? BaseMonitorResult.Status.TimeOut
                            : BaseMonitorResult.Status.Failure,
                        Dog = dog
                    };
                }

                SendStatus(MonitorStatusMessage.Status.Saving, dog);
                // Only Failure and TimeOut stop the run here. Any other save status counts as
                // done, and the run goes on to Synced.
                var saved = await SaveActivityData(activity, dog, monitor);
                if (saved.Result == SaveActivityResult.Status.Failure || saved.Result == SaveActivityResult.Status.TimeOut)
                {
                    return new MonitorSyncResult
                    {
                        Result = saved.Result == SaveActivityResult.Status.TimeOut
                            ? BaseMonitorResult.Status.TimeOut
                            : BaseMonitorResult.Status.Failure,
                        Dog = dog
                    };
                }

                SendStatus(MonitorStatusMessage.Status.Synced, dog);

                return new MonitorSyncResult
                {
                    Result = BaseMonitorResult.Status.Success,
                    Dog = dog,
                    FetchActivityBlocksTotal = saved.ActivityBlocksFetched,
                    FetchStepBlocksTotal = saved.StepBlocksFetched
                };
            }
            finally
            {
                // Runs on every return inside the try, so the monitor is disconnected whichever
                // step ended the run.
                await CloseConnection(connection);
            }
        }

        /// <summary>
        /// Erases the link on the dog's own monitor and detaches the monitor from the dog.
        /// </summary>
        public async Task<MonitorEraseResult> ErasePairing(Dog dog)
        {
            // A dog with no monitor has nothing to unpair. This returns before any status message
            // or scan.
            if (dog?.Monitor == null)
            {
                return new MonitorEraseResult { Result = BaseMonitorResult.Status.Failure, Dog = dog };
            }

            PairCancellationTokenSource = new CancellationTokenSource();
            SendStatus(MonitorStatusMessage.Status.Started, dog);

            // The pairing cancel flag is used here too, so a cancel requested for pairing also
            // stops an erase.
            var connection = await OpenConnection(() => HasRequestedCancelPairing);
            if (connection.Failed.HasValue)
            {
                return new MonitorEraseResult { Result = connection.Failed.Value, Dog = dog };
            }

            try
            {
                // Another monitor was found nearby; this one must not be unpaired in its place.
                if (!string.Equals(connection.Characteristics.MonitorIeeeAddress, dog.Monitor.IeeeAddress, StringComparison.OrdinalIgnoreCase))
                {
                    return new MonitorEraseResult { Result = BaseMonitorResult.Status.Failure, Dog = dog };
                }

                // The dog's own stored key is used. If verification does not succeed, nothing is
                // erased on the device or in the records.
                var verify = await VerifyAlviVelMonitorPairing(dog.Monitor.ConnectionKeyBytes, connection.Characteristics);
                connection.LinkCharacteristic = verify.LinkCharacteristic;
                if (verify.Result != DeviceVerifyResult.Status.Success)
                {
                    return new MonitorEraseResult { Result = ToMonitorStatus(verify.Result), Dog = dog };
                }

                SendStatus(MonitorStatusMessage.Status.Erasing, dog);
                // The device link is erased first. The app's records change only after the device
                // reports success, so a failed erase leaves the dog still attached.
                var erase = await EraseAlviVelMonitorDeviceLink(verify, dog.Monitor.ConnectionKeyBytes);
                if (erase.Result != DeviceEraseNameResult.Status.Success)
                {
                    return new MonitorEraseResult
                    {
                        Result = erase.Result == DeviceEraseNameResult.Status.TimeOut
                            ? BaseMonitorResult.Status.TimeOut
                            : BaseMonitorResult.Status.Failure,
                        Dog = dog
                    };
                }

                SendStatus(MonitorStatusMessage.Status.Saving, dog);
                // By this point the link on the device is already erased. A failed detach is
                // logged and reported as Failure.
                var detached = await _monitorFacade.DetachMonitor(_dogFacade, dog);
                if (detached.NotSuccess)
                {
                    _logger.Log(LogEntry.Error(this, LogData.Create($"Detaching monitor from dog {dog.Id} failed: {detached.Status}/{detached.Message}")));
                    return new MonitorEraseResult { Result = BaseMonitorResult.Status.Failure, Dog = dog };
                }

                // The facade may return no dog; the dog that was passed in is used then, both here
                // and in the result.
                SendStatus(MonitorStatusMessage.Status.Erased, detached.Value ?? dog);

                return new MonitorEraseResult { Result = BaseMonitorResult.Status.Success, Dog = detached.Value ?? dog };
            }
            finally
            {
                await CloseConnection(connection);
            }
        }

        /// <summary>
        /// Shared by Pair and RePair, differing only in isHardPair. The monitor record is found by
        /// address and verified with its key. A soft pair may stop for the user's decision. The
        /// pairing is then written to the device, and the monitor is moved to this dog in the
        /// records.
        /// </summary>
        private async Task<MonitorPairResult> PairMonitor(Dog dog, bool isHardPair)
        {
            ValidateDog(dog);

            PairCancellationTokenSource = new CancellationTokenSource();
            SendStatus(MonitorStatusMessage.Status.Started, dog);

            var connection = await OpenConnection(() => HasRequestedCancelPairing);
            if (connection.Failed.HasValue)
            {
                return new MonitorPairResult { Result = connection.Failed.Value, Dog = dog, IsHardPair = isHardPair };
            }

            try
            {
                // Unlike Sync, a NotFound result does not stop pairing; only Failure or a missing
                // monitor does.
                var found = await FindOrCreateMonitorForDeviceId(connection.Characteristics.MonitorIeeeAddress);
                if (found.Result == FindMonitorResult.Status.Failure || found.Monitor == null)
                {
                    return new MonitorPairResult { Result = BaseMonitorResult.Status.Failure, Dog = dog, IsHardPair = isHardPair };
                }

                var monitor = found.Monitor;
                // Only a monitor already on a dog has a wearer to take it from. Every other found
                // result leaves wearer null.
                var wearer = found.Result == FindMonitorResult.Status.FoundMonitorExistingDog ? found.Dog : null;

                SendStatus(MonitorStatusMessage.Status.Verifying, dog);
                var verify = await VerifyAlviVelMonitorPairing(monitor.ConnectionKeyBytes, connection.Characteristics);
                connection.LinkCharacteristic = verify.LinkCharacteristic;
                if (verify.Result != DeviceVerifyResult.Status.Success)
                {
                    return new MonitorPairResult { Result = ToMonitorStatus(verify.Result), Dog = dog, IsHardPair = isHardPair };
                }

                // Pairing the dog that already wears this monitor does not count as taking it from
                // another dog.
                var wornByOtherDog = wearer != null && wearer.Id != dog.Id;
                // Example: the monitor is on dog B and Pair is called for dog A, so this returns
                // an AlreadyPaired status. RePair for dog A skips this check and goes on to erase
                // the old link.
                if (!isHardPair && (wornByOtherDog || verify.LinkState == MonitorLinkState.LinkedToAnotherDevice))
                {
                    // The user is asked before the monitor is taken; a dog of this user is named
                    // as the current wearer, any other owner stays unnamed.
                    var ownDog = wornByOtherDog ? await _dogFacade.GetDogByIdFromLocal(wearer.Id) : null;
                    // The status depends on whether the wearer is found in local storage. When it
                    // is not found, PairedMonitorRef stays null and the owner is not named.
                    return new MonitorPairResult
                    {
                        Result = ownDog != null
                            ? BaseMonitorResult.Status.AlreadyPairedMyDog
                            : BaseMonitorResult.Status.AlreadyPairedOtherDog,
                        Dog = dog,
                        PairedMonitorIdRef = monitor.Id,
                        PairedMonitorRef = ownDog?.Name,
                        IsHardPair = false
                    };
                }

                // The last cancel check before anything is written to the device.
                if (HasRequestedCancelPairing)
                {
                    return new MonitorPairResult { Result = BaseMonitorResult.Status.Failure, Dog = dog, IsHardPair = isHardPair };
                }

                SendStatus(isHardPair ? MonitorStatusMessage.Status.RePairing : MonitorStatusMessage.Status.Pairing, dog);
                // The monitor id, the dog's name and breed and the key are passed on.
                // eraseExistingRef is true only for RePair.
                var paired = await PairAlviVelMonitorDevice(verify, monitor.Id, dog.Name, dog.DogBreed, monitor.ConnectionKeyBytes, eraseExistingRef: isHardPair);
                if (paired.Result != DevicePairResult.Status.Success)
                {
                    return new MonitorPairResult
                    {
                        Result = paired.Result == DevicePairResult.Status.TimeOut
                            ? BaseMonitorResult.Status.TimeOut
                            : BaseMonitorResult.Status.Failure,
                        Dog = dog,
                        IsHardPair = isHardPair
                    };
                }

                SendStatus(MonitorStatusMessage.Status.Saving, dog);
                // The previous wearer is passed only when it is another dog, so re-pairing the
                // same dog detaches nothing.
                var updatedDog = await AttachToDog(dog, monitor, wornByOtherDog ? wearer : null);
                // Null comes from AttachToDog when a facade call did not succeed. At this point
                // the device pairing has already gone through.
                if (updatedDog == null)
                {
                    return new MonitorPairResult { Result = BaseMonitorResult.Status.Failure, Dog = dog, IsHardPair = isHardPair };
                }

                SendStatus(MonitorStatusMessage.Status.Paired, updatedDog);

                return new MonitorPairResult
                {
                    Result = BaseMonitorResult.Status.Success,
                    Dog = updatedDog,
                    PairedMonitorIdRef = monitor.Id,
                    PairedMonitorRef = updatedDog.Name,
                    IsHardPair = isHardPair
                };
            }
            finally
            {
                await CloseConnection(connection);
            }
        }

        /// <summary>
        /// Takes the monitor from the dog that wore it, then gives it to <paramref name="dog"/>,
        /// replacing any monitor that dog had. Returns null when the facades refuse.
        /// </summary>
        private async Task<Dog> AttachToDog(Dog dog, Models.Monitor monitor, Dog previousWearer)
        {
            // The monitor is detached from the old wearer before it is given to the new dog. If
            // that detach fails, the new dog is left unchanged.
            if (previousWearer != null)
            {
                var detached = await _monitorFacade.DetachMonitor(_dogFacade, previousWearer);
                if (detached.NotSuccess)
                {
                    _logger.Log(LogEntry.Error(this, LogData.Create($"Detaching monitor {monitor.Id} from dog {previousWearer.Id} failed: {detached.Status}/{detached.Message}")));
                    return null;
                }
            }

            // The dog already wears this monitor, so the record is only saved and no attach or
            // replace call is made.
            if (dog.MonitorId == monitor.Id)
            {
                await SaveMonitor(monitor);
                return dog;
            }

            // A dog with no monitor id, or Guid.Empty, gets an attach. A dog that wears some other
            // monitor gets a replace.
            var attached = dog.MonitorId == null || dog.MonitorId == Guid.Empty
                ? await _monitorFacade.AttachMonitor(_dogFacade, dog, monitor)
                : await _monitorFacade.ReplaceMonitor(_dogFacade, dog, monitor);

            if (attached.NotSuccess)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create($"Attaching monitor {monitor.Id} to dog {dog.Id} failed: {attached.Status}/{attached.Message}")));
                return null;
            }

            // Falls back to the dog that was passed in when the facade returns no dog.
            return attached.Value ?? dog;
        }

        /// <summary>
        /// Scans for the monitor, connects and reads its characteristics. When any step does not
        /// succeed, Failed holds the result to report and whatever was connected is closed again.
        /// </summary>
        private async Task<MonitorConnection> OpenConnection(Func<bool> isCancelled)
        {
            var connection = new MonitorConnection();

            SendStatus(MonitorStatusMessage.Status.Scanning);
            var scan = await ScanForAlviVelMonitor();
            // Cancel is checked before the scan result, so a cancelled run reports Failure even
            // when the monitor was found.
            if (isCancelled())
            {
                connection.Failed = BaseMonitorResult.Status.Failure;
                return connection;
            }

            switch (scan.Result)
            {
                case DeviceScanResult.Status.Success:
                    break;
                // Another scan is already running, so the caller gets Waiting instead of Failure.
                case DeviceScanResult.Status.IsScanning:
                    connection.Failed = BaseMonitorResult.Status.Waiting;
                    return connection;
                // A scan timeout is reported as NotFound, not TimeOut, unlike the connect and read
                // steps.
                case DeviceScanResult.Status.NotFound:
                case DeviceScanResult.Status.TimeOut:
                    connection.Failed = BaseMonitorResult.Status.NotFound;
                    return connection;
                default:
                    connection.Failed = BaseMonitorResult.Status.Failure;
                    return connection;
            }

            SendStatus(MonitorStatusMessage.Status.Found);
            SendStatus(MonitorStatusMessage.Status.Connecting);
            var connect = await ConnectAlviVelMonitor(scan);
            // The device is stored before the result is checked, so CloseConnection can still
            // disconnect a half-made connection. CloseConnection does nothing when the device is
            // null.
            connection.Device = connect.AlviVelDevice;
            // A cancel during connecting also lands here and is reported as Failure.
            if (connect.Result != DeviceConnectResult.Status.Success || isCancelled())
            {
                connection.Failed = connect.Result == DeviceConnectResult.Status.TimeOut
                    ? BaseMonitorResult.Status.TimeOut
                    : BaseMonitorResult.Status.Failure;
                await CloseConnection(connection);
                return connection;
            }

            SendStatus(MonitorStatusMessage.Status.Connected);
            SendStatus(MonitorStatusMessage.Status.Reading);
            var characteristics = await ReadAlviVelCharacteristics(connect);
            connection.Characteristics = characteristics;
            // Starts with the link characteristic read here; each operation's verify step
            // overwrites it later.
            connection.LinkCharacteristic = characteristics.LinkCharacteristic;
            if (characteristics.Result != DeviceCharacteristicResult.Status.Success || isCancelled())
            {
                connection.Failed = characteristics.Result == DeviceCharacteristicResult.Status.TimeOut
                    ? BaseMonitorResult.Status.TimeOut
                    : BaseMonitorResult.Status.Failure;
                // The connection is still returned with its characteristics. Callers check Failed
                // before they use them.
                await CloseConnection(connection);
            }

            return connection;
        }

        /// <summary>
        /// Does nothing without a device or after a first close, so a second call does not
        /// disconnect again.
        /// </summary>
        private async Task CloseConnection(MonitorConnection connection)
        {
            if (connection.Device == null || connection.Closed)
            {
                return;
            }

            // Marked before the awaits, so a call made while the disconnect is still running
            // returns at once.
            connection.Closed = true;
            SendStatus(MonitorStatusMessage.Status.Disconnecting);
            await DisconnectAlviVelMonitor(connection.Device, connection.LinkCharacteristic);
            SendStatus(MonitorStatusMessage.Status.Disconnected);
        }

        /// <summary>
        /// Every status except TimeOut becomes Failure. Callers pass only statuses that are not
        /// Success.
        /// </summary>
        private static BaseMonitorResult.Status ToMonitorStatus(DeviceVerifyResult.Status status)
        {
            return status == DeviceVerifyResult.Status.TimeOut
                ? BaseMonitorResult.Status.TimeOut
                : BaseMonitorResult.Status.Failure;
        }

        /// <summary>
        /// Sent with this instance as the sender. The dog stays null during scanning, connecting
        /// and reading, before it is known.
        /// </summary>
        private void SendStatus(MonitorStatusMessage.Status status, Dog dog = null)
        {
            _messenger.Send(new MonitorStatusMessage(dog) { Result = status }, this);
        }

        /// <summary>
        /// Per-operation state, owned by one call of Pair, RePair, Sync or ErasePairing. Failed is
        /// set only when OpenConnection stopped early, and Closed keeps the disconnect to one.
        /// </summary>
        private class MonitorConnection
        {
            public BaseMonitorResult.Status? Failed { get; set; }

            public IDevice Device { get; set; }

            public DeviceCharacteristicResult Characteristics { get; set; }

            public ICharacteristic LinkCharacteristic { get; set; }

            public bool Closed { get; set; }
        }
    }
}
