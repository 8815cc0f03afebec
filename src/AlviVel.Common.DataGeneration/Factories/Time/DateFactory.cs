/*
 * Produces Date values for tests: today's UTC date from the platform clock, the GMT-zone date of a
 * given UtcTime, consecutive day ranges, and fixed dates reached as
 * DateFactory.TwentyEighteen.January.First.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.DataGeneration.Builders.Time;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;

namespace AlviVel.Common.DataGeneration.Factories.Time
{
    public static class DateFactory
    {
        public static Date DatePortionOfCurrentPlatformsUtcNow()
        {
            var utcNow = new PlatformTime().UtcNow;
            return BuildFor(utcNow.Year, utcNow.Month, utcNow.Day);
        }

        /// <summary>
        /// FindSystemTimeZoneById throws if the host has no zone with the PlatformGmt id, so the
        /// result depends on the host's time zone data.
        /// </summary>
        public static Date GmtDateForUtcTime(UtcTime utcTime)
        {
            var gmt = TimeZoneInfo.FindSystemTimeZoneById(TimeZoneRepository.PlatformGmt.Value);
            return utcTime.ToLocalTime(gmt).Date;
        }

        /// <summary>
        /// Yields startDate plus 0, 1 and so on, up to one less than
        /// endDate.NumberOfDaysSince(startDate) days. A zero count gives an empty sequence, and a
        /// negative count makes Enumerable.Range throw.
        /// </summary>
        public static IEnumerable<Date> Range(Date startDate, Date endDate)
        {
            return Enumerable.Range(0, endDate.NumberOfDaysSince(startDate))
                             .Select(days => startDate.AddDays(days));
        }

        private static Date BuildFor(int year, int month, int day)
        {
            return new DateBuilder()
                   .WithYear(year)
                   .WithMonth(month)
                   .WithDay(day)
                   .Build();
        }

        public struct TwentyEighteen
        {
            public struct January
            {
                public static Date First => BuildFor(2018, 1, 1);
            }

            public struct June
            {
                public static Date Third => BuildFor(2018, 6, 3);
            }
        }
    }
}
