/*
 * Represents a connected device: services are looked up by Guid with a cancellation token, and the
 * link can be closed asynchronously.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Monitor.Bluetooth
{
    internal interface IConnectedBluetoothDevice
    {
        Task<IBluetoothService> GetService(Guid id, CancellationToken cancellationToken);
        Task Disconnect();
    }
}
