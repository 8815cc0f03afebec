using System;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Maybe;

namespace AlviVel.Mobile.Monitor.Bluetooth
{
    /// <summary>
    /// Finds a device by name or advertised service UUID within a timeout.
    /// </summary>
    internal interface IBluetoothAdapter
    {
        Task<Maybe<IFoundBluetoothDevice>> FindDevice(
            string name,
            Guid serviceId,
            TimeSpan timeout,
            CancellationToken cancellationToken);
    }
}
