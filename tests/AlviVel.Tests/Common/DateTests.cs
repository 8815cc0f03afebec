/*
 * Tests calendar arithmetic on Date and its JSON round trip.
 */
using System;
using AlviVel.Common.Time;
using Newtonsoft.Json;
using Xunit;

namespace AlviVel.Tests.Common
{
    public class DateTests
    {
        [Fact]
        public void CompleteAverageMonthsTruncateAndNeverGoNegative()
        {
            var start = new Date(2020, 1, 1);

            // 61 days gives 2 and 60 gives 1, so an average month here is longer than 30 days and
            // at most 30.5. A start 40 days later gives 0 rather than a negative count.
            Assert.Equal(2, start.AddDays(61).NumberOfCompleteAverageMonthsFrom(start));
            Assert.Equal(1, start.AddDays(60).NumberOfCompleteAverageMonthsFrom(start));
            Assert.Equal(0, start.NumberOfCompleteAverageMonthsFrom(start.AddDays(40)));
        }

        [Fact]
        public void StartOfWeekAndClosestDateInYearFollowTheCalendar()
        {
            // Sunday 9 Feb 2020 with Monday first goes back six days.
            Assert.Equal(new Date(2020, 2, 3), new Date(2020, 2, 9).StartOfWeek(DayOfWeek.Monday));
            // 29 Feb moved to a year without one clamps to 28 Feb.
            Assert.Equal(new Date(2019, 2, 28), new Date(2020, 2, 29).ClosestDateInYear(2019));
        }

        [Fact]
        public void AnUndefinedDateComesBackFromJsonUndefined()
        {
            var json = JsonConvert.SerializeObject(Date.Undefined);

            // The JSON text is the failure message, showing what Undefined serialised to. The leap
            // day checks that an ordinary date round-trips equal.
            Assert.True(JsonConvert.DeserializeObject<Date>(json).IsUndefined, json);
            Assert.Equal(new Date(2020, 2, 29), JsonConvert.DeserializeObject<Date>(JsonConvert.SerializeObject(new Date(2020, 2, 29))));
        }
    }
}
