using AutoMapper;
using AlviVel.Common.Interfaces.Storage;
using System;
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models.Base;
using SQLite;

namespace AlviVel.Mobile.Models
{
    /// <summary>
    /// A stored monitor. The Monitor table is built by hand with the columns ConnectionKey, Epoch,
    /// IeeeAddress, ModelVersion, IotHubSymmetricKey, the base times, BatteryVoltage,
    /// HardwareVersion and FirmwareVersion, so every other property here is ignored by SQLite.
    /// </summary>
    public class Monitor : AlviVelBaseModel, IStorableEntity
    {
        private UtcTime _epoch = UtcTime.Undefined;

        /// <summary>
        /// The six-byte connection key as hex text.
        /// </summary>
        public string ConnectionKey { get; set; }

        /// <summary>
        /// The bytes of ConnectionKey; null while no key is set.
        /// </summary>
        [Ignore]
        public byte[] ConnectionKeyBytes
        {
            get => string.IsNullOrEmpty(ConnectionKey) ? null : MonitorConnectionKey.Parse(ConnectionKey).Bytes;
            set => ConnectionKey = value == null ? null : new MonitorConnectionKey(value).AsString;
        }

        public string IotHubSymmetricKey { get; set; }

        [Column("Epoch")]
        public DateTime EpochDateTime
        {
            get => TimeConvert.ToDateTime(_epoch);
            set => _epoch = TimeConvert.ToUtcTime(value);
        }

        /// <summary>
        /// The time the monitor counts its data from.
        /// </summary>
        [Ignore]
        public UtcTime Epoch
        {
            get => _epoch;
            set => _epoch = value;
        }

        public string IeeeAddress { get; set; }

        public MonitorModelVersion ModelVersion { get; set; }

        public string FirmwareVersion { get; set; }

        /// <summary>
        /// The earlier name of FirmwareVersion; the column was renamed by a migration.
        /// </summary>
        [Ignore]
        public string FirmwareVersionString
        {
            get => FirmwareVersion;
            set => FirmwareVersion = value;
        }

        public string HardwareVersion { get; set; }

        /// <summary>
        /// In millivolts; null until a fetch has read it.
        /// </summary>
        public int? BatteryVoltage { get; set; }

        /// <summary>
        /// Not a column of the Monitor table.
        /// </summary>
        [Ignore]
        public MonitorType MonitorType { get; set; }

        [Ignore]
        [IgnoreMap]
        public UtcTime Stored { get => LastModified; set { } }

        [Ignore]
        [IgnoreMap]
        public UtcTime ModifiedAt { get => LastModified; set { } }

        [Ignore]
        [IgnoreMap]
        public bool IsDeleted { get => false; set { } }
    }
}
