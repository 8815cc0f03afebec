using System;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models.Base;
using SQLite;

namespace AlviVel.Mobile.Models
{
    /// <summary>
    /// One activity sample from the monitor: the effort and the minutes spent resting, walking,
    /// playing and running during one stamp. Its DataTime stays at the minimum value until the
    /// series applies timestamps.
    /// </summary>
    public class DataPoint
    {
        private UtcTime _dataTime = UtcTime.Undefined;

        public DataPoint()
        {
        }

        public DataPoint(int stamp, byte effort, byte resting, byte walking, byte playing, byte running, Guid monitorId)
        {
            Stamp = stamp;
            Effort = effort;
            Resting = resting;
            Walking = walking;
            Playing = playing;
            Running = running;
            MonitorId = monitorId;
            DataTime = BaseModel.AlviVelDateTimeMinValue;
        }

        public int Stamp { get; set; }

        public Guid MonitorId { get; set; }

        /// <summary>
        /// SQLite stores this DateTime column, while DataTime is the UtcTime view over the same
        /// field.
        /// </summary>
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
    }
}
