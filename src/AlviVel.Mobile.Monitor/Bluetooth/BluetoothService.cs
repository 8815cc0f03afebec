/*
 * Wraps one GATT service and hands out characteristic wrappers. Each lookup runs through the
 * main-thread invoker, and the same invoker is passed to the returned BluetoothCharacteristic, so
 * its reads and writes go through it as well.
 */
using JetBrains.Annotations;
using Plugin.BLE.Abstractions.Contracts;
using AlviVel.Mobile.Interfaces.Threading;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Monitor.Bluetooth
{
    [UsedImplicitly]
    internal class BluetoothService : IBluetoothService
    {
        private readonly IService _service;
        private readonly IMainThreadInvoker _mainThreadInvoker;

        public BluetoothService(IService service, IMainThreadInvoker mainThreadInvoker)
        {
            _service = service;
            _mainThreadInvoker = mainThreadInvoker;
        }

        public async Task<IBluetoothCharacteristic> GetCharacteristic(Guid id)
        {
            // Nothing is cached, so every call queries the service again. A null lookup throws
            // with both the characteristic and the service ids in the message.
            var characteristic = await _mainThreadInvoker.InvokeOnMainThreadAsync(async () =>
                                     await _service.GetCharacteristicAsync(id))
                                 ?? throw new InvalidOperationException(
                                     $"Characteristic {id} was null on get from service {_service.Id}");
            return new BluetoothCharacteristic(characteristic, _mainThreadInvoker);
        }
    }
}
