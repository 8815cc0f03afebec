/*
 * Declares a read-only flag for whether Bluetooth is on.
 */
namespace AlviVel.Mobile.Connections.Bluetooth
{
    public interface IBluetoothProvider
    {
        bool BluetoothOn { get; }
    }
}
