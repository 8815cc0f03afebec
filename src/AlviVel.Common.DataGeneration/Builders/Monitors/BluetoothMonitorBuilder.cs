/*
 * Assembles a BluetoothMonitor from an id, a MonitorVersion, two ConnectionKey values, an epoch
 * time, an IeeeAddress and an optional battery voltage. Each With method stores one value and
 * returns the builder, and Build passes the stored values to the BluetoothMonitor constructor in a
 * fixed order. MonitorVersionBuilder and IeeeAddressBuilder produce two of these inputs.
 */
using System;
using AlviVel.Common.Evolution;
using AlviVel.Common.Monitors;
using AlviVel.Common.Shared.DataTransfer;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Builders.Monitors
{
    public class BluetoothMonitorBuilder : IBuilder<BluetoothMonitor>
    {
        private Guid _id;
        private MonitorVersion _monitorVersion;
        private ConnectionKey _connectionKey;
        /// <summary>
        /// Has the same type as the connection key, so the two keys are told apart only by which
        /// With method sets them and by their position in the constructor call.
        /// </summary>
        private ConnectionKey _iotHubSymmetricKey;
        private UtcTime _epoch;
        private IeeeAddress _ieeeAddress;
        /// <summary>
        /// Wrapped in Maybe, so a monitor without a voltage reading can be represented; if
        /// WithBatteryVoltage is never called, the field keeps its type's default.
        /// </summary>
        private Maybe<Voltage> _batteryVoltage;
        public BluetoothMonitorBuilder WithId(Guid id)
        {
            _id = id;
            return this;
        }

        public BluetoothMonitorBuilder WithMonitorVersion(MonitorVersion monitorVersion)
        {
            _monitorVersion = monitorVersion;
            return this;
        }

        public BluetoothMonitorBuilder WithConnectionKey(ConnectionKey connectionKey)
        {
            _connectionKey = connectionKey;
            return this;
        }

        public BluetoothMonitorBuilder WithIotHubSymmetricKey(ConnectionKey iotHubSymmetricKey)
        {
            _iotHubSymmetricKey = iotHubSymmetricKey;
            return this;
        }

        public BluetoothMonitorBuilder WithEpoch(UtcTime epoch)
        {
            _epoch = epoch;
            return this;
        }

        public BluetoothMonitorBuilder WithIeeeAddress(IeeeAddress ieeeAddress)
        {
            _ieeeAddress = ieeeAddress;
            return this;
        }

        public BluetoothMonitorBuilder WithBatteryVoltage(Maybe<Voltage> batteryVoltage)
        {
            _batteryVoltage = batteryVoltage;
            return this;
        }

        public BluetoothMonitor Build()
        {
            return new BluetoothMonitor(_id, _monitorVersion, _connectionKey, _iotHubSymmetricKey, _epoch, _ieeeAddress, _batteryVoltage);
        }
    }
}
