// Stand-in for the CambridgeThinking.BluetoothLE package (private): the Bluetooth LE contracts AlviVel.Mobile compiles against.
using System;
using System.Threading.Tasks;

namespace CambridgeThinking.BluetoothLE
{
    public interface IAdapter
    {
        bool IsScanning { get; }

        event EventHandler<DeviceDiscoveredEventArgs> DeviceDiscovered;

        void StartScanningForDevices(Guid serviceUuid);

        void StopScanningForDevices();

        Task<IDevice> ConnectAsync(IDevice device);

        void DisconnectDevice(IDevice device);
    }

    public interface IDevice
    {
        Guid ID { get; }

        string Name { get; }

        Task<IService> GetServiceAsync(Guid id);
    }

    public interface IService
    {
        Task<ICharacteristic> GetCharacteristicAsync(Guid id);
    }

    /// <summary>
    /// Value holds the bytes of the last read or write; ReadAsync and WriteAsync return the
    /// characteristic itself.
    /// </summary>
    public interface ICharacteristic
    {
        byte[] Value { get; }

        string StringValue { get; }

        Task<ICharacteristic> ReadAsync();

        Task<ICharacteristic> WriteAsync(byte[] data);
    }
}
