using System;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Models.Base;
using AlviVel.Common;
using SQLite;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.Database.Models
{
    /// <summary>
    /// StepBlock database model type mapping for SQL storage containers
    /// </summary>
    [Table(StepBlockModelTableName)]
    public class StepBlockModel
    {
        public const string StepBlockModelTableName = "StepBlock";

        public Guid DogId { get; set; }

        /// <summary>
        /// Backing store of the server timestamp; the column is exposed as a DateTime, the UtcTime accessor is ignored by the database.
        /// </summary>
        private UtcTime _serverTimestamp = UtcTime.Undefined;

        /// <summary>
        /// SQLite-net stores this DateTime column; the UtcTime property shares the same backing
        /// field, so both views always agree.
        /// </summary>
        [Column("ServerTimestamp")]
        public DateTime ServerTimestampDateTime
        {
            get => _serverTimestamp.ToDateTime();
            set => _serverTimestamp = value.ToUtcTime();
        }

        [Ignore]
        public UtcTime ServerTimestamp
        {
            get => _serverTimestamp;
            set => _serverTimestamp = value;
        }

        /// <summary>
        /// Backing store of the creation time; the column is exposed as a DateTime, the UtcTime accessor is ignored by the database.
        /// </summary>
        private UtcTime _createdAt = UtcTime.Undefined;

        [Column("CreatedAt")]
        public DateTime CreatedAtDateTime
        {
            get => _createdAt.ToDateTime();
            set => _createdAt = value.ToUtcTime();
        }

        [Ignore]
        public UtcTime CreatedAt
        {
            get => _createdAt;
            set => _createdAt = value;
        }

        public Guid MonitorId { get; set; }
        public int CumulativeStepCount { get; set; }
        public bool FetchedByLocalDevice { get; set; }
        public int SecondsSinceEpoch { get; set; }

        /// <summary>
        /// Backing store of the block time; the column is exposed as a DateTime, the UtcTime accessor is ignored by the database.
        /// </summary>
        private UtcTime _dataTime = BaseModel.AlviVelDateTimeMinValue;
        [Column("DataTime")]
        public DateTime DataTimeDateTime
        {
            get => _dataTime.ToDateTime();
            set => _dataTime = value.ToUtcTime();
        }

        [Ignore]
        public UtcTime DataTime
        {
            get => _dataTime;
            set => _dataTime = value;
        }

        /// <summary>
        /// Equality follows the table key, DataTime and DogId, so two models for the same stored
        /// row compare equal regardless of step counts.
        /// </summary>
        public override bool Equals(Object obj)
        {
            var other = obj as StepBlockModel;
            if (other == null)
            {
                return false;
            }
            return other.DataTime == this.DataTime && other.DogId == this.DogId;
        }
        public override int GetHashCode()
        {
            var hash = 17;
            hash = hash * 23 + DogId.GetHashCode();
            hash = hash * 23 + (DataTime == null ? 0 : DataTime.GetHashCode());
            return hash;
        }

    }
}
