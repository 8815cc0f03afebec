using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.Models
{
    /// <summary>
    /// Activity samples read from the monitor, in the order the monitor sent them. Each stamp
    /// stands for ten minutes counted from the monitor's epoch.
    /// </summary>
    public class DataSeries : List<DataPoint>
    {
        private const int SecondsPerStamp = 600;

        /// <summary>
        /// The epoch that places stamp <paramref name="endStamp"/> at <paramref name="readTime"/>.
        /// The stored epoch is kept while the read time still falls inside that stamp; otherwise
        /// (or when there is none) the epoch is worked out again from the read time.
        /// </summary>
        public static UtcTime CurrentEpoch(int endStamp, UtcTime readTime, UtcTime dataEpoch)
        {
            if (dataEpoch != null && dataEpoch.IsValid)
            {
                var endStampStart = dataEpoch.AddSeconds((double)endStamp * SecondsPerStamp);
                if (readTime >= endStampStart && readTime < endStampStart.AddSeconds(SecondsPerStamp))
                {
                    return dataEpoch;
                }
            }

            return readTime.AddSeconds(-(double)endStamp * SecondsPerStamp);
        }

        /// <summary>
        /// Sets each point's DataTime from <paramref name="dataEpoch"/>. The last point is taken as
        /// the newest, so a stamp above the last one was counted before the 16-bit counter wrapped.
        /// </summary>
        public void ApplyTimestamps(UtcTime dataEpoch)
        {
            if (Count == 0) return;

            var lastStamp = this.Last().Stamp;
            foreach (var point in this)
            {
                var stamp = point.Stamp;
                if (stamp > lastStamp)
                {
                    stamp -= 65536; // 16 bit unsigned range, as for step points
                }

                point.DataTime = dataEpoch.AddSeconds((double)stamp * SecondsPerStamp);
            }
        }
    }
}
