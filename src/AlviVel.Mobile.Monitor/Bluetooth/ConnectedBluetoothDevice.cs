/*
 * Represents a device after it has connected. It looks up GATT services on the main thread and
 * wraps each in a BluetoothService that shares the same invoker, and it disconnects the device
 * through the adapter that connected it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Plugin.BLE.Abstractions.Contracts;
using AlviVel.Mobile.Interfaces.Threading;

namespace AlviVel.Mobile.Monitor.Bluetooth
{
    [UsedImplicitly]
    internal class ConnectedBluetoothDevice : IConnectedBluetoothDevice
    {
        private readonly IDevice _device;
        private readonly IAdapter _adapter;
        private readonly IMainThreadInvoker _mainThreadInvoker;

        public ConnectedBluetoothDevice(IDevice device, IAdapter adapter, IMainThreadInvoker mainThreadInvoker)
        {
            _device = device;
            _adapter = adapter;
            _mainThreadInvoker = mainThreadInvoker;
        }

        public async Task<IBluetoothService> GetService(Guid id, CancellationToken cancellationToken)
        {
            // A null service throws InvalidOperationException instead of producing a wrapper
            // around null.
            var service = await _mainThreadInvoker.InvokeOnMainThreadAsync(async () =>
                              await _device.GetServiceAsync(id, cancellationToken))
                          ?? throw new InvalidOperationException($"Service {id} was null on get from device");
            return new BluetoothService(service, _mainThreadInvoker);
        }

        public async Task Disconnect()
        {
            // Unlike the service lookup, the disconnect call goes straight to the adapter without
            // the main-thread invoker.
            await _adapter.DisconnectDeviceAsync(_device);
        }
    }
}
