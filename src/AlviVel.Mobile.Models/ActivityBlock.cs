using System;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models.Base;
using SQLite;

namespace AlviVel.Mobile.Models
{
    /// <summary>
    /// A stored block of activity for one dog. The ActivityBlock table is built by hand with the
    /// composite key (DataTime, DogId), and two blocks are equal when both parts of that key are.
    /// </summary>
    public class ActivityBlock : BaseModel
    {
        private UtcTime _dataTime = UtcTime.Undefined;

        public Guid DogId { get; set; }

        [Column("DataTime")]
        public DateTime DataTimeDateTime
        {
            get => TimeConvert.ToDateTime(_dataTime);
            set => _dataTime = TimeConvert.ToUtcTime(value);
        }

        [Ignore]
        public UtcTime DataTime
        {
            get => _dataTime;
            set => _dataTime = value;
        }

        public byte Effort { get; set; }

        public byte Resting { get; set; }

        public byte Walking { get; set; }

        public byte Playing { get; set; }

        public byte Running { get; set; }

        /// <summary>
        /// True for a block read from a monitor by this device rather than downloaded.
        /// </summary>
        public bool FetchedByLocalDevice { get; set; }

        public double Calories { get; set; }

        /// <summary>
        /// Pottering minutes as sent by the server, when it knows them; not a column.
        /// </summary>
        [Ignore]
        public byte? KnownPottering { get; set; }

        /// <summary>
        /// KnownPottering when set; otherwise none below effort 10, resting beyond 5 minutes below
        /// effort 20, and all resting from effort 20.
        /// </summary>
        [Ignore]
        public int Pottering => KnownPottering ?? (Effort < 10 ? 0 : Effort < 20 ? (Resting > 5 ? Resting - 5 : 0) : Resting);

        /// <summary>
        /// Resting minutes less the pottering minutes, never below zero.
        /// </summary>
        [Ignore]
        public int AdjustedResting => Resting > Pottering ? Resting - Pottering : 0;

        public override bool Equals(object obj)
        {
            return obj is ActivityBlock other && DogId.Equals(other.DogId) && DataTime == other.DataTime;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (DogId.GetHashCode() * 397) ^ (DataTime?.GetHashCode() ?? 0);
            }
        }
    }
}
