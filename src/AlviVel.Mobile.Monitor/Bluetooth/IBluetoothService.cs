/*
 * Looks up a characteristic by Guid within a service, asynchronously and without a cancellation
 * token.
 */
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Monitor.Bluetooth
{
    internal interface IBluetoothService
    {
        Task<IBluetoothCharacteristic> GetCharacteristic(Guid id);
    }
}
