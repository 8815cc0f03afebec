/*
 * Maps one row of the StepBlock table, a cumulative step count for a dog and monitor. Each time
 * value is held as a UtcTime for code. A paired DateTime property with an explicit column name is
 * what SQLite reads and writes, and it converts on every get and set.
 */
using System;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models.Base;
using SQLite;

namespace AlviVel.Mobile.DataAccess.EncapsulatedDatabase.Models
{
    [Table(StepBlockModelTableName)]
    public class StepBlockModel
    {
        public const string StepBlockModelTableName = "StepBlock";

        public Guid DogId { get; set; }

        public Guid MonitorId { get; set; }

        public int CumulativeStepCount { get; set; }

        public bool FetchedByLocalDevice { get; set; }

        public int SecondsSinceEpoch { get; set; }

        /// <summary>
        /// SQLite stores this DateTime under the DataTime column; the UtcTime property of that name
        /// is ignored by SQLite and is only reached through this converter.
        /// </summary>
        [Column("DataTime")]
        public DateTime DataTimeDateTime
        {
            get => DataTime.ToDateTime();
            set => DataTime = value.ToUtcTime();
        }

        [Ignore] public UtcTime DataTime
        {
            get => _dataTime;
            set => _dataTime = value;
        }

        [Column("CreatedAt")]
        public DateTime CreatedAtDateTime
        {
            get => CreatedAt.ToDateTime();
            set => CreatedAt = value.ToUtcTime();
        }

        [Ignore] public UtcTime CreatedAt
        {
            get => _createdAt;
            set => _createdAt = value;
        }

        [Column("ServerTimestamp")]
        public DateTime ServerTimestampDateTime
        {
            get => ServerTimestamp.ToDateTime();
            set => ServerTimestamp = value.ToUtcTime();
        }

        [Ignore] public UtcTime ServerTimestamp
        {
            get => _serverTimestamp;
            set => _serverTimestamp = value;
        }

        /// <summary>
        /// Equality and the hash use only DataTime and DogId, so blocks with different monitors
        /// are equal and hash alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is StepBlockModel other)) return false;

            return other.DataTime == DataTime && other.DogId == DogId;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hash = 17; // Why 17? Because https://stackoverflow.com/questions/16340/how-do-i-generate-a-hashcode-from-a-byte-array-in-c#answer-16341
                hash = hash * 23 + DogId.GetHashCode();
                // A null DataTime adds 0, so the hash is then just (17 * 23 + DogId hash) * 23.
                hash = hash * 23 + (DataTime == null ? 0 : DataTime.GetHashCode());
                return hash;
            }
        }

        /// <summary>
        /// Stays Undefined until set, so a row saved without a server timestamp stores whatever
        /// UtcTime.Undefined converts to.
        /// </summary>
        private UtcTime _serverTimestamp = UtcTime.Undefined;

        private UtcTime _createdAt = UtcTime.Undefined;

        /// <summary>
        /// DataTime starts at the model base minimum value rather than at Undefined.
        /// </summary>
        private UtcTime _dataTime = BaseModel.AlviVelDateTimeMinValue;
    }
}
