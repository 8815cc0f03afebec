/*
 * Exposes a BluetoothLE adapter, flags for whether Bluetooth is available and whether it is
 * enabled, and a request to enable Bluetooth.
 */
using CambridgeThinking.BluetoothLE;

namespace AlviVel.Mobile.Services.Bluetooth
{
    public interface ICTBluetoothProvider
    {
        IAdapter Adapter { get; }

        bool IsBluetoothAvailable { get; }

        bool IsBluetoothEnabled { get; }

        void RequestBluetoothEnable();
    }
}
