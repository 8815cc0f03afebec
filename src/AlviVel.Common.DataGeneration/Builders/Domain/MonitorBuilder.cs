/*
 * Builds a Monitor fluently: each With method stores one value and returns this, and Build passes
 * the nine stored values to the Monitor constructor without checking them. A built Monitor can be
 * wrapped in a Maybe and given to DogBuilder.WithMonitor.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Common.Shared.DataTransfer;
using System;
using AlviVel.Maybe;


namespace AlviVel.Common.DataGeneration.Builders.Domain
{
    public class MonitorBuilder : IBuilder<Monitor>
    {
        private Guid _id;
        private ITraceableTimestamp _created;
        private ITraceableTimestamp _modified;
        /// <summary>
        /// Both keys share the ConnectionKey type, so the compiler cannot tell them apart;
        /// WithConnectionKey fills the fourth constructor argument and WithIotHubSymmetricKey the
        /// fifth.
        /// </summary>
        private ConnectionKey _connectionKey;
        private ConnectionKey _iotHubSymmetricKey;
        /// <summary>
        /// The epoch is stored as given; nothing here relates it to the created or modified
        /// timestamps.
        /// </summary>
        private UtcTime _epoch;
        private IeeeAddress _ieeeAddress;
        private MonitorVersion _version;
        /// <summary>
        /// The battery voltage is optional; an empty Maybe states that no reading exists.
        /// </summary>
        private Maybe<Voltage> _batteryVoltage;

        public MonitorBuilder WithId(Guid id)
        {
            _id = id;
            return this;
        }

        public MonitorBuilder WithCreated(ITraceableTimestamp created)
        {
            _created = created;
            return this;
        }

        public MonitorBuilder WithModified(ITraceableTimestamp modified)
        {
            _modified = modified;
            return this;
        }

        public MonitorBuilder WithConnectionKey(ConnectionKey connectionKey)
        {
            _connectionKey = connectionKey;
            return this;
        }

        public MonitorBuilder WithIotHubSymmetricKey(ConnectionKey iotHubSymmetricKey)
        {
            _iotHubSymmetricKey = iotHubSymmetricKey;
            return this;
        }

        public MonitorBuilder WithEpoch(UtcTime epoch)
        {
            _epoch = epoch;
            return this;
        }

        public MonitorBuilder WithIeeeAddress(IeeeAddress ieeeAddress)
        {
            _ieeeAddress = ieeeAddress;
            return this;
        }

        public MonitorBuilder WithVersion(MonitorVersion version)
        {
            _version = version;
            return this;
        }

        public MonitorBuilder WithBatteryVoltage(Maybe<Voltage> batteryVoltage)
        {
            _batteryVoltage = batteryVoltage;
            return this;
        }

        /// <summary>
        /// Every call creates a new Monitor from the current fields, in the constructor's
        /// positional order.
        /// </summary>
        public Monitor Build()
            => new Monitor(_id, _created, _modified, _connectionKey, _iotHubSymmetricKey, _epoch, _ieeeAddress, _version,
                _batteryVoltage);
    }
}
