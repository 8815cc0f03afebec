using System;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.Utilities.Utilities
{
    public static class DateTimeHelpers
    {
        /// <summary>
        /// The date dayOffset days before the given day, or on defaultDay when that would not be
        /// a day of the month (day 10, offset 3 gives the 7th; day 3, offset 3 gives the 15th).
        /// A day past the end of the month becomes the month's last day.
        /// </summary>
        public static Date CreateDateWithDayOffset(int year, int month, int day, int dayOffset, int defaultDay = 15)
        {
            var offsetDay = day > dayOffset ? day - dayOffset : defaultDay;

            if (month < 1 || month > 12)
            {
                throw new ArgumentException($"{nameof(month)} is invalid: {month}");
            }

            if (offsetDay < 1)
            {
                throw new ArgumentException($"{nameof(day)} is invalid: {offsetDay}");
            }

            return new Date(year, month, Math.Min(offsetDay, DateTime.DaysInMonth(year, month)));
        }

        /// <summary>
        /// Calendar months between two dates, ignoring the day and the order (December and the
        /// next January are 1 apart).
        /// </summary>
        public static int MonthDifference(this Date lValue, Date rValue)
        {
            return Math.Abs(lValue.Month - rValue.Month + 12 * (lValue.Year - rValue.Year));
        }
    }
}
