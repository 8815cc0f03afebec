/*
 * Builds a legacy Monitor DTO with connection keys, an epoch time, an IEEE address, a model,
 * firmware and hardware versions, a battery voltage and a monitor type. Each With method sets one
 * field and returns the builder, and Build copies the twelve fields into a new Monitor through an
 * object initializer. Like LegacyDogBuilder, it implements no IBuilder interface. No key, address
 * or version string is checked or generated here, so any that are never set arrive as null.
 */
using System;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Builders.Legacy
{
	public class LegacyDogMonitorBuilder
    {
        private string _ConnectionKey;
        /// <summary>
        /// Filled by WithIotHubConnectionKey, whose parameter name differs from this field; the
        /// value ends up in Monitor.IotHubSymmetricKey.
        /// </summary>
        private string _IotHubSymmetricKey;
        /// <summary>
        /// An independent UtcTime; nothing here relates it to _CreatedAt or _LastModified.
        /// </summary>
        private UtcTime _Epoch;
        private string _IeeeAddress;
        private Guid _Id;
        private UtcTime _CreatedAt;
        private UtcTime _LastModified;
        private MonitorModelVersion _model;
        private string _firmwareVersion;
        private string _hardwareVersion;
        /// <summary>
        /// Held as an int and passed on unchanged, with no unit conversion or range check. The
        /// value 0 is sent when it is never set.
        /// </summary>
        private int _batteryVoltage;
        private MonitorType _monitorType;

        public LegacyDogMonitorBuilder WithId(Guid id)
        {
            _Id = id;
            return this;
        }

        public LegacyDogMonitorBuilder WithCreatedAt(UtcTime createdAt)
        {
            _CreatedAt = createdAt;
            return this;
        }

        public LegacyDogMonitorBuilder WithLastModified(UtcTime lastModified)
        {
            _LastModified = lastModified;
            return this;
        }

        public LegacyDogMonitorBuilder WithConnectionKey(string connectionKey)
        {
            _ConnectionKey = connectionKey;
            return this;
        }

        public LegacyDogMonitorBuilder WithIotHubConnectionKey(string iotHubConnectionKey)
        {
            _IotHubSymmetricKey = iotHubConnectionKey;
            return this;
        }

        public LegacyDogMonitorBuilder WithEpoch(UtcTime epoch)
        {
            _Epoch = epoch;
            return this;
        }

        public LegacyDogMonitorBuilder WithIeeeAddress(string ieeeAddress)
        {
            _IeeeAddress = ieeeAddress;
            return this;
        }

        public LegacyDogMonitorBuilder WithModel(MonitorModelVersion model)
        {
            _model = model;
            return this;
        }

        public LegacyDogMonitorBuilder WithFirmwareVersion(string firmwareVersion)
        {
            _firmwareVersion = firmwareVersion;
            return this;
        }

        public LegacyDogMonitorBuilder WithHardwareVersion(string hardwareVersion)
        {
            _hardwareVersion = hardwareVersion;
            return this;
        }

        public LegacyDogMonitorBuilder WithBatteryVoltage(int batteryVoltage)
        {
            _batteryVoltage = batteryVoltage;
            return this;
        }

        public LegacyDogMonitorBuilder WithMonitorType(MonitorType monitorType)
        {
            _monitorType = monitorType;
            return this;
        }

        public Monitor Build()
        {
            // Because Monitor is filled by property name, a new field needs both a With method and
            // a matching entry here. A field left out of this initializer would be set by its With
            // method but would never reach the Monitor.
            var monitor = new Monitor
            {
                ConnectionKey = _ConnectionKey,
                IotHubSymmetricKey = _IotHubSymmetricKey,
                Epoch = _Epoch,
                IeeeAddress = _IeeeAddress,
                Id = _Id,
                CreatedAt = _CreatedAt,
                LastModified = _LastModified,
                Model = _model,
                FirmwareVersion = _firmwareVersion,
                HardwareVersion = _hardwareVersion,
                BatteryVoltage = _batteryVoltage,
                MonitorType = _monitorType
            };

            return monitor;
        }
    }
}
