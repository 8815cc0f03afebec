/*
 * Abstract holder of one monitor's Bluetooth LE characteristic handles, one settable property
 * each, plus its model version and address; characteristics that are not set stay null.
 */
using CambridgeThinking.BluetoothLE;
using AlviVel.Mobile.Models;
using ModelVersion = AlviVel.Common.Shared.Enums.MonitorModelVersion;

namespace AlviVel.Mobile.Monitor.CTBluetooth
{
    /// <summary>
    /// Holds the characteristics found on a monitor along with its model version and address.
    /// </summary>
    public abstract class BaseCharacteristicResult
    {
        public ICharacteristic ModelNumberCharacteristic { get; set; }

        public ICharacteristic SerialNumberCharacteristic { get; set; }

        public ICharacteristic FirmwareRevCharacteristic { get; set; }

        public ICharacteristic LinkCharacteristic { get; set; }

        public ICharacteristic StatusCharacteristic { get; set; }

        public ICharacteristic SettingsCharacteristic { get; set; }

        public ICharacteristic ActivityCharacteristic { get; set; }

        public ICharacteristic DeviceCharacteristic { get; set; }

        public ICharacteristic BatteryCharacteristic { get; set; }

        public ICharacteristic TotalStepsAndCurrentHourCharacteristic { get; set; }

        public ICharacteristic StepRateCharacteristic { get; set; }

        /// <summary>
        /// When passed to TrimSettingsBasedOnAlviVelVersion, a version of 1 or lower keeps 11
        /// settings bytes and a higher one keeps 13.
        /// </summary>
        public ModelVersion ModelVersion { get; set; }

        /// <summary>
        /// In colon form such as 10:20:B6:00:00:DB, GuidFromDeviceAddressString turns it into a
        /// Guid ending in those six bytes.
        /// </summary>
        public string MonitorIeeeAddress { get; set; }
    }
}
