/*
 * Describes a discovered device whose only operation is a cancellable connect, which yields the
 * connected-device abstraction used for service lookup.
 */
using System.Threading;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Monitor.Bluetooth
{
    internal interface IFoundBluetoothDevice
    {
        System.Threading.Tasks.Task<IConnectedBluetoothDevice> Connect(CancellationToken cancellationToken);
    }
}
