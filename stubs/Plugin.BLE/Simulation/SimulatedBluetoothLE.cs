// Stand-in for the Plugin.BLE package: the radio (always on) and its adapter, which finds the one simulated monitor.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Exceptions;

namespace Plugin.BLE.Simulation
{
    internal class SimulatedBluetoothLE : IBluetoothLE
    {
        /// <summary>
        /// Always true in this stub; the real plugin reports the actual state of the phone's
        /// Bluetooth adapter.
        /// </summary>
        public bool IsOn => true;

        public IAdapter Adapter { get; } = new SimulatedAdapter(new SimulatedDevice(new SimulatedMonitor()));
    }

    /// <summary>
    /// A scan reports the monitor once and ends.
    /// </summary>
    internal class SimulatedAdapter : IAdapter
    {
        private readonly SimulatedDevice _device;

        public SimulatedAdapter(SimulatedDevice device)
        {
            _device = device;
        }

        public ScanMode ScanMode { get; set; }

        public int ScanTimeout { get; set; }

        public event EventHandler<DeviceEventArgs> DeviceDiscovered;

        /// <summary>
        /// ScanMode and ScanTimeout are ignored: the one device is reported synchronously, before
        /// the task is returned, and the scan is then over, whereas the real plugin keeps scanning
        /// until the timeout or a stop.
        /// </summary>
        public Task StartScanningForDevicesAsync(CancellationToken cancellationToken = default)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return Task.FromCanceled(cancellationToken);
            }

            DeviceDiscovered?.Invoke(this, new DeviceEventArgs { Device = _device });
            return Task.CompletedTask;
        }

        public Task StopScanningForDevicesAsync()
        {
            return Task.CompletedTask;
        }

        public Task ConnectToDeviceAsync(IDevice device, CancellationToken cancellationToken = default)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return Task.FromCanceled(cancellationToken);
            }

            // Compared by reference, so only the object this adapter itself reported can connect;
            // the exception is thrown by the call itself rather than through the returned task.
            if (device != _device)
            {
                throw new DeviceConnectionException($"Device {device?.Name} is not in range.");
            }

            _device.Connected = true;
            return Task.CompletedTask;
        }

        public Task DisconnectDeviceAsync(IDevice device)
        {
            if (device == _device && _device.Connected)
            {
                _device.Connected = false;
                _device.Monitor.EndSession();
            }

            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Advertises the monitor's name and its AlviVel service UUID (the bytes of the UUID's hex
    /// digits, last first, as a complete 128-bit UUID record carries them: little-endian).
    /// </summary>
    internal class SimulatedDevice : IDevice
    {
        public SimulatedDevice(SimulatedMonitor monitor)
        {
            Monitor = monitor;
            AdvertisementRecords = new List<AdvertisementRecord>
            {
                new AdvertisementRecord(AdvertisementRecordType.UuidsComplete128Bit,
                    HexDigitBytes(SimulatedMonitor.AlviVelService))
            };
        }

        public SimulatedMonitor Monitor { get; }

        public bool Connected { get; set; }

        public string Name => SimulatedMonitor.Name;

        public IList<AdvertisementRecord> AdvertisementRecords { get; }

        public Task<IService> GetServiceAsync(Guid id, CancellationToken cancellationToken = default)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return Task.FromCanceled<IService>(cancellationToken);
            }

            var characteristics = Connected ? SimulatedMonitor.CharacteristicsOf(id) : null;
            return Task.FromResult<IService>(characteristics == null ? null : new SimulatedService(this, id, characteristics));
        }

        private static byte[] HexDigitBytes(Guid id)
        {
            // The 32 hex digits become 16 bytes in reading order, then reversed, so digits 0A0B…0F
            // end up as bytes 0x0F…0x0B, 0x0A.
            var hex = id.ToString("N");
            return Enumerable.Range(0, hex.Length / 2)
                .Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16))
                .Reverse()
                .ToArray();
        }
    }

    internal class SimulatedService : IService
    {
        private readonly SimulatedDevice _device;
        private readonly IReadOnlyCollection<Guid> _characteristics;

        public SimulatedService(SimulatedDevice device, Guid id, IReadOnlyCollection<Guid> characteristics)
        {
            _device = device;
            Id = id;
            _characteristics = characteristics;
        }

        public Guid Id { get; }

        public Task<ICharacteristic> GetCharacteristicAsync(Guid id)
        {
            return Task.FromResult<ICharacteristic>(_characteristics.Contains(id)
                ? new SimulatedCharacteristic(_device, id)
                : null);
        }
    }

    /// <summary>
    /// Reads and writes go to the monitor while the device is connected.
    /// </summary>
    internal class SimulatedCharacteristic : ICharacteristic
    {
        private readonly SimulatedDevice _device;

        public SimulatedCharacteristic(SimulatedDevice device, Guid id)
        {
            _device = device;
            Id = id;
        }

        public Guid Id { get; }

        public Task<byte[]> ReadAsync(CancellationToken cancellationToken = default)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return Task.FromCanceled<byte[]>(cancellationToken);
            }

            if (!_device.Connected)
            {
                throw new CharacteristicReadException($"Cannot read characteristic {Id}: the device is not connected.");
            }

            return Task.FromResult(_device.Monitor.Read(Id));
        }

        public Task<bool> WriteAsync(byte[] data, CancellationToken cancellationToken = default)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return Task.FromCanceled<bool>(cancellationToken);
            }

            if (!_device.Connected)
            {
                throw new InvalidOperationException($"Cannot write characteristic {Id}: the device is not connected.");
            }

            _device.Monitor.Write(Id, data ?? new byte[0]);
            return Task.FromResult(true);
        }
    }
}
