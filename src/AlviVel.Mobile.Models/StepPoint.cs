/*
 * One device step sample: a stamp, step rate and monitor id, with a UTC time persisted through a
 * DateTime column and a cumulative StepCount that StepSeries fills in later.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models.Base;
using SQLite;

namespace AlviVel.Mobile.Models
{
    public class StepPoint
    {
        private UtcTime _dataTime = UtcTime.Undefined;

        /// <summary>
        /// Leaves DataTime as UtcTime.Undefined and StepCount at zero; SQLite-net needs a
        /// parameterless constructor to build rows it reads.
        /// </summary>
        public StepPoint()
        {
        }

        public StepPoint(int stamp, ushort stepRate, Guid monitorId)
        {
            Stamp = stamp;
            StepRate = stepRate;
            MonitorId = monitorId;
            // DataTime starts at the shared BaseModel minimum until StepSeries replaces it from
            // the epoch and stamp.
            DataTime = BaseModel.AlviVelDateTimeMinValue;
        }

        public int Stamp { get; set; }

        public Guid MonitorId { get; set; }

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

        public ushort StepRate { get; set; }

        public int StepCount { get; set; }

        public override string ToString()
        {
            var result = "";
            if (_dataTime != null) result += $"Time: {DataTime}\n";
            result += $"StepCount: {StepCount}\n";
            return result;
        }
    }
}
