/*
 * Produces UtcTime values for tests. Most of the named times derive from the default custom time
 * source, which is created anew on every read. PlatformNow uses the real clock, and FromPrimitives
 * and Default build exact values.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Factories.Time
{
    public static class UtcTimeFactory
    {
        public static UtcTime PlatformNow => TimeNowFactory.PlatformTime.UtcNow;

        public static UtcTime Now => TimeNowFactory.DefaultCustomTimeNow.UtcNow;

        public static UtcTime OneSecondFromNow => TimeNowFactory.DefaultCustomTimeNow.UtcNow.AddSeconds(1);

        public static UtcTime OneDayFromNow => TimeNowFactory.DefaultCustomTimeNow.UtcNow.AddDays(1);

        public static UtcTime OneSecondAgo => TimeNowFactory.DefaultCustomTimeNow.UtcNow.AddSeconds(-1);

        public static UtcTime AnHourAgo => TimeNowFactory.DefaultCustomTimeNow.UtcNow.AddHours(-1);

        public static UtcTime AMonthAgo => TimeNowFactory.DefaultCustomTimeNow.UtcNow.AddMonths(-1);

        /// <summary>
        /// Runs lazily and includes end when a step lands on it: from 12:00:00 to 12:00:02 with a
        /// one-second step it yields three times. A start after end yields nothing, while a zero or
        /// negative step with start at or before end never stops.
        /// </summary>
        public static IEnumerable<UtcTime> Range(UtcTime start, UtcTime end, TimeSpan step)
        {
            var currentTime = start;

            while (currentTime <= end)
            {
                yield return currentTime;
                currentTime = currentTime.AddMilliseconds(step.TotalMilliseconds);
            }
        }

        /// <summary>
        /// Rebuilds Now from its whole-second parts, dropping any sub-second remainder.
        /// </summary>
        public static UtcTime NowNoMilliseconds
        {
            get
            {
                var now = Now;
                return FromPrimitives(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
            }
        }

        public static UtcTime FromPrimitives(int year, int month, int day, int hour, int minute, int second)
        {
            return new UtcTime(new Date(year, month, day), new TimeOfDay(hour, minute, second));
        }

        /// <summary>
        /// A fixed moment, 1985-10-21 12:01:21 UTC.
        /// </summary>
        public static UtcTime Default => FromPrimitives(1985, 10, 21, 12, 1, 21);
    }
}
