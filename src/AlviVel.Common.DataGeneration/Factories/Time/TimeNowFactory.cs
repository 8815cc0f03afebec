/*
 * Hands out ITimeNow sources for tests: the real platform clock, a default custom source, and
 * custom sources pinned to a given UtcTime, forced to the platform GMT zone, or both. Every member
 * returns a new instance.
 */
using System;
using AlviVel.Common.DataGeneration.Builders.Time;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;

namespace AlviVel.Common.DataGeneration.Factories.Time
{
    public class TimeNowFactory
    {
        /// <summary>
        /// Protected so the class is not created directly but can still be subclassed.
        /// </summary>
        protected TimeNowFactory()
        {
        }

        public static ITimeNow PlatformTime => new PlatformTime();

        public static ITimeNow DefaultCustomTimeNow => new CustomTimeNowBuilder().Build();

        public static ITimeNow TimeNowOverridenToUkTimeZone()
        {
            return new CustomTimeNowBuilder()
                   .WithTimeZone(TimeZoneInfo.FindSystemTimeZoneById((string)TimeZoneRepository.PlatformGmt))
                   .Build();
        }

        public static ITimeNow FixedTime(UtcTime utcNow)
        {
            return new CustomTimeNowBuilder()
                   .WithPreDefinedTimeNow(utcNow)
                   .Build();
        }

        /// <summary>
        /// Combines the pinned time of FixedTime with the zone override of
        /// TimeNowOverridenToUkTimeZone.
        /// </summary>
        public static ITimeNow FixedTimeOverridenToUkTimeZone(UtcTime utcNow)
        {
            return new CustomTimeNowBuilder()
                   .WithPreDefinedTimeNow(utcNow)
                   .WithTimeZone(TimeZoneInfo.FindSystemTimeZoneById((string)TimeZoneRepository.PlatformGmt))
                   .Build();
        }
    }
}
