/*
 * Abstracts one characteristic identified by a Guid; reads and writes are asynchronous, and either
 * can be cancelled through an optional token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Monitor.Bluetooth
{
    internal interface IBluetoothCharacteristic
    {
        Guid Id { get; }
        Task<byte[]> Read(CancellationToken cancellationToken = default(CancellationToken));
        Task Write(byte[] data, CancellationToken cancellationToken = default(CancellationToken));
    }
}
