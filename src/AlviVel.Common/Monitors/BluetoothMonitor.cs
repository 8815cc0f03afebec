/*
 * Holds the connection and identity data of one recognised monitor: two connection keys, an epoch
 * time, an IEEE address and an optional battery voltage. Every value is fixed at construction and
 * read back through getter-only properties. The constructor rejects null for each reference
 * argument, including the Maybe wrapper, so an unknown voltage must arrive as an empty Maybe and
 * not as null.
 */
using System;
using Newtonsoft.Json;
using AlviVel.Common.Shared.DataTransfer;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;

namespace AlviVel.Common.Monitors
{
    public class BluetoothMonitor : RecognisedMonitor
    {
        private readonly ConnectionKey _connectionKey;
        private readonly ConnectionKey _iotHubSymmetricKey;
        private readonly UtcTime _epoch;
        private readonly IeeeAddress _ieeeAddress;
        private readonly Maybe<Voltage> _batteryVoltage;

        /// <summary>
        /// Json.NET builds instances through this constructor, matching JSON properties to
        /// parameters by name, so the null checks below also apply to deserialised data.
        /// </summary>
        [JsonConstructor]
        public BluetoothMonitor(
            Guid id,
            MonitorVersion monitorVersion,
            ConnectionKey connectionKey,
            ConnectionKey iotHubSymmetricKey,
            UtcTime epoch,
            IeeeAddress ieeeAddress,
            Maybe<Voltage> batteryVoltage)
            : base(id, monitorVersion)
        {
            // The base constructor runs first and already throws for a null monitorVersion, so
            // this check is only reached with a non-null value.
            if (monitorVersion == null)
            {
                throw new ArgumentNullException(nameof(monitorVersion));
            }

            if (connectionKey == null)
            {
                throw new ArgumentNullException(nameof(connectionKey));
            }

            if (iotHubSymmetricKey == null)
            {
                throw new ArgumentNullException(nameof(iotHubSymmetricKey));
            }

            if (epoch == null)
            {
                throw new ArgumentNullException(nameof(epoch));
            }

            if (ieeeAddress == null)
            {
                throw new ArgumentNullException(nameof(ieeeAddress));
            }

            if (batteryVoltage == null)
            {
                throw new ArgumentNullException(nameof(batteryVoltage));
            }

            _connectionKey = connectionKey;
            _iotHubSymmetricKey = iotHubSymmetricKey;
            _epoch = epoch;
            _ieeeAddress = ieeeAddress;
            _batteryVoltage = batteryVoltage;
        }

        public ConnectionKey ConnectionKey => _connectionKey;

        public ConnectionKey IotHubSymmetricKey => _iotHubSymmetricKey;

        public UtcTime Epoch => _epoch;
        
        public IeeeAddress IeeeAddress => _ieeeAddress;
        
        public Maybe<Voltage> BatteryVoltage => _batteryVoltage;
    }
}
