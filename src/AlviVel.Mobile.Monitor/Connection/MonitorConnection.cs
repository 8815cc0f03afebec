/*
 * Wraps one connected Bluetooth device and performs reads, writes and the disconnect handshake on
 * named characteristics, each bounded by a timeout from IMonitorTimeouts. Characteristic handles
 * are requested through a cache keyed by Characteristic. That cache's loader first gets the owning
 * service through a second cache keyed by service GUID. The cancellation token given at
 * construction is read at every call. Disconnect swaps it for CancellationToken.None, so its own
 * write and any later call run uncancelled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Caching;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Mobile.Monitor.Bluetooth;
using AlviVel.Mobile.Monitor.Communication;
using AlviVel.Sdk.Extensions;

namespace AlviVel.Mobile.Monitor.Connection
{
    internal class MonitorConnection : IMonitorConnection
    {
        private readonly IConnectedBluetoothDevice _device;
        private readonly IMonitorTimeouts _timeouts;
        private readonly ILogger _logger;
        private readonly AsyncCache<Guid, IBluetoothService> _serviceCache;
        private readonly AsyncCache<Characteristic, IBluetoothCharacteristic> _characteristicCache;

        /// <summary>
        /// Not readonly, because Disconnect replaces it. Every later read, write or lookup picks up
        /// the replacement, since the field is read at call time.
        /// </summary>
        private CancellationToken _cancellationToken;
        
        /// <summary>
        /// Payload written to the Link characteristic to ask the monitor to drop the link before
        /// the local device disconnect.
        /// </summary>
        private static readonly byte[] DeviceDisconnect = CommunicationConstants.DeviceDisconnect.ToSingleItemArray();

        public MonitorConnection(
            IConnectedBluetoothDevice device,
            CancellationToken cancellationToken,
            IMonitorTimeouts timeouts,
            ILogger logger)
        {
            _device = device;
            _cancellationToken = cancellationToken;
            _timeouts = timeouts;
            _logger = logger;
            
            _serviceCache = new AsyncCache<Guid, IBluetoothService>(GetService);
            _characteristicCache = new AsyncCache<Characteristic, IBluetoothCharacteristic>(AcquireCharacteristic);
        }
        
        /// <summary>
        /// Registered in the container as the connection factory. The returned delegate resolves
        /// timeouts and logger from the provider each time it creates a connection.
        /// </summary>
        public static Func<IConnectedBluetoothDevice, CancellationToken, IMonitorConnection> ProvideFactory(IServiceProvider services)
        {
            return (device, cancellationToken) => new MonitorConnection(
                device, cancellationToken,
                services.GetRequiredService<IMonitorTimeouts>(),
                services.GetRequiredService<ILogger>());
        }

        public async Task<byte[]> Read(Characteristic characteristic)
        {
            IBluetoothCharacteristic readableCharacteristic = await GetCharacteristic(characteristic);

            return await readableCharacteristic
                .Read(_cancellationToken)
                .TimeoutAfter(_timeouts.CharacteristicIO, $"Reading characteristic {characteristic.Id}");
        }

        /// <summary>
        /// Unlike Read, the timeout here covers the characteristic lookup as well as the write
        /// itself.
        /// </summary>
        public async Task Write(Characteristic characteristic, byte[] data)
        {
            await WriteCharacteristic(characteristic, data)
                .TimeoutAfter(_timeouts.CharacteristicIO, $"Writing characteristic {characteristic.Id}");
        }

        public async Task Disconnect()
        {
            try
            {
                // Cleared first so that an already cancelled caller token cannot abort the
                // disconnect write or any service or characteristic lookup it triggers.
                _cancellationToken = CancellationToken.None;

                await WriteCharacteristic(Characteristics.Link, DeviceDisconnect)
                    .TimeoutAfter(_timeouts.Disconnect);
            }
            catch (Exception exception)
            {
                // Failures and timeouts of the disconnect write are only logged, so the
                // device-level disconnect below still runs.
                _logger.Log(LogEntry.Debug(this, LogData.Create(exception, "Error during disconnect write")));
            }

            await _device.Disconnect();
        }

        private async Task WriteCharacteristic(Characteristic characteristic, byte[] data)
        {
            IBluetoothCharacteristic writableCharacteristic = await GetCharacteristic(characteristic);

            await writableCharacteristic.Write(data, _cancellationToken);
        }

        private async Task<IBluetoothCharacteristic> GetCharacteristic(Characteristic characteristic)
        {
            return await _characteristicCache.Get(characteristic);
        }
        
        /// <summary>
        /// Cache loader. The service lookup and the characteristic lookup each get their own
        /// CharacteristicIO timeout, and the characteristic lookup is also tied to the current
        /// token through CancelWith.
        /// </summary>
        private async Task<IBluetoothCharacteristic> AcquireCharacteristic(Characteristic characteristic)
        {
            IBluetoothService service = await _serviceCache.Get(characteristic.ServiceId);
            return await service
                .GetCharacteristic(characteristic.Id)
                .CancelWith(_cancellationToken)
                .TimeoutAfter(_timeouts.CharacteristicIO, $"Getting characteristic {characteristic.Id}");
        }

        private async Task<IBluetoothService> GetService(Guid serviceId)
        {
            return await _device
                .GetService(serviceId, _cancellationToken)
                .TimeoutAfter(_timeouts.CharacteristicIO, $"Getting service {serviceId}");
        }
    }
}
