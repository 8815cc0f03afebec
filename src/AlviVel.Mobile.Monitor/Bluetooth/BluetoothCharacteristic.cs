/*
 * Wraps one Bluetooth LE characteristic so that reads and writes run through the main-thread
 * invoker, with the caller's token passed both to the library call and to CancelWith. Read turns a
 * null value into an InvalidOperationException that names the characteristic Id. Write tolerates
 * the library's read exception only when that token has been cancelled.
 */
using JetBrains.Annotations;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.Exceptions;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Sdk.Extensions;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Monitor.Bluetooth
{
    [UsedImplicitly]
    internal class BluetoothCharacteristic : IBluetoothCharacteristic
    {
        private readonly ICharacteristic _characteristic;
        private readonly IMainThreadInvoker _mainThreadInvoker;

        public BluetoothCharacteristic(ICharacteristic characteristic, IMainThreadInvoker mainThreadInvoker)
        {
            _characteristic = characteristic;
            _mainThreadInvoker = mainThreadInvoker;
        }

        public Guid Id => _characteristic.Id;

        public async Task<byte[]> Read(CancellationToken cancellationToken = default)
        {
            // A null result from the library throws here rather than reaching callers, so Read
            // never returns null.
            var bytes = await _mainThreadInvoker.InvokeOnMainThreadAsync(
                                async () => await _characteristic.ReadAsync(cancellationToken))
                            .CancelWith(cancellationToken)
                        ?? throw new InvalidOperationException(
                            $"Value was null on read for characteristic with ID {Id}");

            return bytes;
        }

        public async Task Write(byte[] data, CancellationToken cancellationToken = default)
        {
            await _mainThreadInvoker.InvokeOnMainThreadAsync(
                    async () => await WriteIgnoringSpuriousCancellationException(data, cancellationToken))
                .CancelWith(cancellationToken);
        }

        /// <summary>
        /// The exception filter is checked before the stack unwinds, so when the token is not
        /// cancelled the CharacteristicReadException passes to the caller unchanged.
        /// </summary>
        private async Task WriteIgnoringSpuriousCancellationException(byte[] data, CancellationToken cancellationToken)
        {
            try
            {
                await _characteristic.WriteAsync(data, cancellationToken);
            }
            catch (CharacteristicReadException) when (cancellationToken.IsCancellationRequested)
            {
                // The bluetooth library can raise this when a write is cancelled; only that case is ignored.
            }
        }
    }
}
