// Stand-in for the Plugin.BLE package: the Bluetooth LE contracts AlviVel.Mobile.Monitor uses.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE.Abstractions.Contracts
{
    public interface IBluetoothLE
    {
        bool IsOn { get; }

        IAdapter Adapter { get; }
    }

    public interface IAdapter
    {
        ScanMode ScanMode { get; set; }

        /// <summary>
        /// Milliseconds.
        /// </summary>
        int ScanTimeout { get; set; }

        event EventHandler<DeviceEventArgs> DeviceDiscovered;

        Task StartScanningForDevicesAsync(CancellationToken cancellationToken = default);

        Task StopScanningForDevicesAsync();

        Task ConnectToDeviceAsync(IDevice device, CancellationToken cancellationToken = default);

        Task DisconnectDeviceAsync(IDevice device);
    }

    public interface IDevice
    {
        string Name { get; }

        IList<AdvertisementRecord> AdvertisementRecords { get; }

        /// <summary>
        /// Null when the device has no such service.
        /// </summary>
        Task<IService> GetServiceAsync(Guid id, CancellationToken cancellationToken = default);
    }

    public interface IService
    {
        Guid Id { get; }

        /// <summary>
        /// Null when the service has no such characteristic.
        /// </summary>
        Task<ICharacteristic> GetCharacteristicAsync(Guid id);
    }

    public interface ICharacteristic
    {
        Guid Id { get; }

        Task<byte[]> ReadAsync(CancellationToken cancellationToken = default);

        Task<bool> WriteAsync(byte[] data, CancellationToken cancellationToken = default);
    }
}
