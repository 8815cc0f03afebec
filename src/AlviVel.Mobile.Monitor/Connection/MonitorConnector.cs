/*
 * Finds and connects to a monitor over Bluetooth. Connect reports Searching, scans for a device
 * with the given name and service within the scan timeout, reports Connecting only if one is
 * found, then connects under the connect timeout. If nothing is found, the result is an empty
 * Maybe. A successful connection is wrapped by the injected factory, which receives the caller's
 * token. Cancellation or timeout during connect cancels a linked token, and the connect still
 * running in the background then disconnects when it completes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Maybe;
using AlviVel.Mobile.Monitor.Bluetooth;
using AlviVel.Mobile.Monitor.Status;
using AlviVel.Sdk.Extensions;
using Candidate = AlviVel.Maybe.Maybe<AlviVel.Mobile.Monitor.Bluetooth.IFoundBluetoothDevice>;
using MaybeConnection = AlviVel.Maybe.Maybe<AlviVel.Mobile.Monitor.Connection.IMonitorConnection>;

namespace AlviVel.Mobile.Monitor.Connection
{
    internal class MonitorConnector : IMonitorConnector
    {
        /// <summary>
        /// The scan matches devices advertising this name together with the ServiceIds.AlviVel
        /// service.
        /// </summary>
        private static readonly string DeviceName = "AlviVel";

        private readonly IBluetoothAdapter _bluetoothAdapter;
        private readonly IMonitorTimeouts _monitorTimeouts;
        private readonly Func<IConnectedBluetoothDevice, CancellationToken, IMonitorConnection> _monitorConnectionFactory;

        public MonitorConnector(
            IBluetoothAdapter bluetoothAdapter,
            IMonitorTimeouts monitorTimeouts,
            Func<IConnectedBluetoothDevice, CancellationToken, IMonitorConnection> monitorConnectionFactory)
        {
            _bluetoothAdapter = bluetoothAdapter;
            _monitorTimeouts = monitorTimeouts;
            _monitorConnectionFactory = monitorConnectionFactory;
        }

        public async Task<MaybeConnection> Connect(IStatusUpdater statusUpdater, CancellationToken cancellationToken)
        {
            statusUpdater.UpdateStatus(Status.Status.Searching);
            return await Search(cancellationToken)
                .Do(_ => statusUpdater.UpdateStatus(Status.Status.Connecting))
                .Select(foundDevice => Connect(foundDevice, cancellationToken));
        }

        private async Task<Candidate> Search(CancellationToken cancellationToken)
        {
            return await _bluetoothAdapter.FindDevice(DeviceName, ServiceIds.AlviVel, _monitorTimeouts.Scan, cancellationToken);
        }

        private async Task<IMonitorConnection> Connect(IFoundBluetoothDevice foundDevice, CancellationToken cancellationToken)
        {
            using (var connectCancellation = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                IConnectedBluetoothDevice connectedDevice;
                try
                {
                    // ConnectToDevice sees only the linked token, while CancelWith and
                    // TimeoutAfter let this await give up early. The awaited task may therefore
                    // still be running after an exception here.
                    connectedDevice = await ConnectToDevice(foundDevice, connectCancellation.Token)
                        .CancelWith(cancellationToken)
                        .TimeoutAfter(_monitorTimeouts.Connect, "Connecting");
                }
                catch
                {
                    // Lets a connect still running in the background disconnect when it completes.
                    connectCancellation.Cancel();
                    throw;
                }

                // The factory receives the caller's token, not the linked one, so the connection's
                // lifetime is not tied to this connect attempt.
                return _monitorConnectionFactory.Invoke(connectedDevice, cancellationToken);
            }
        }

        private async Task<IConnectedBluetoothDevice> ConnectToDevice(IFoundBluetoothDevice foundDevice, CancellationToken cancellationToken)
        {
            // Connect is awaited to completion even if the token is cancelled meanwhile. The
            // cancellation check after it is what undoes a connection nobody will use.
            var connectedDevice = await foundDevice.Connect(cancellationToken);

            // This is naughty, but needed to stop BLE negotiation taking over the device
            // when cancelled after disconnecting. This means however the negotiation has happened
            // before the timeout.
            if (cancellationToken.IsCancellationRequested)
            {
                // The device is still returned after disconnecting, but in this case the caller
                // has already given up on the task.
                await connectedDevice.Disconnect();
            }

            return connectedDevice;
        }
    }
}
