/*
 * Reports whether the Bluetooth radio is on by reading IsOn from the injected IBluetoothLE each
 * time BluetoothOn is read, with nothing cached.
 */
using JetBrains.Annotations;
using AlviVel.Mobile.Connections.Bluetooth;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;

namespace AlviVel.Mobile.Monitor.Bluetooth
{
    [UsedImplicitly]
    internal class BluetoothProvider : IBluetoothProvider
    {
        private readonly IBluetoothLE _ble;

        public BluetoothProvider(IBluetoothLE ble)
        {
            _ble = ble;
        }

        public bool BluetoothOn => _ble.IsOn;
    }
}
