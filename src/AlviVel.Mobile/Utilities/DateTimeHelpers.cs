namespace AlviVel.Mobile.Utilities
{
    using System;
    using AlviVel.Common.Time;

    /// <summary>
    /// Date time helpers.
    /// </summary>
    public static class DateTimeHelpers
    {
        /// <summary>
        /// Creates Date object accounting for a possible day offset.
        /// </summary>
        /// <returns><see cref="Date"/> object.</returns>
        /// <param name="year">Year.</param>
        /// <param name="month">Month.</param>
        /// <param name="day">Day.</param>
        /// <param name="dayOffset">Day offset.</param>
        /// <param name="defaultDay">Default day offset.</param>
        public static Date CreateDateWithDayOffset(int year, int month, int day, int dayOffset, int defaultDay = 15)
        {
            // The day moves back only if it stays above zero; otherwise defaultDay is used. Day
            // 10, offset 3 gives 7; day 3, offset 3 gives 15.
            return CreateDate(year, month, day > dayOffset ? day - dayOffset : defaultDay);
        }

        /// <summary>
        /// Creates Date object allowing for days outside of the month.
        /// </summary>
        /// <param name="year">The year.</param>
        /// <param name="month">The month.</param>
        /// <param name="day">The day.</param>
        public static Date CreateDate(int year, int month, int day)
        {
            if (!MonthValid(month))
            {
                throw new ArgumentException(string.Format("{0} is invalid: {1}", nameof(month), month));
            }

            // Days past the end of the month are allowed here and clamped below. Only zero and
            // negative days are rejected.
            if (!DayValid(day))
            {
                throw new ArgumentException(string.Format("{0} is invalid: {1}", nameof(day), day));
            }

            // DaysInMonth throws ArgumentOutOfRangeException for a year outside 1 to 9999. Day 31
            // in February becomes 28, or 29 in a leap year.
            int maximumDayInMonth = DateTime.DaysInMonth(year, month);
            day = day > maximumDayInMonth ? maximumDayInMonth : day;

            return new Date(year, month, day);
        }

        /// <summary>
        /// Gets the months between two dates.
        /// </summary>
        /// <returns>The months.</returns>
        /// <param name="lValue">L value.</param>
        /// <param name="rValue">R value.</param>
        public static int MonthDifference(this Date lValue, Date rValue)
        {
            // Counts calendar months and ignores the day, with order not mattering. December of
            // one year and January of the next are 1 apart.
            return Math.Abs((lValue.Month - rValue.Month) + 12 * (lValue.Year - rValue.Year));
        }

        /// <summary>
        /// Checks whether month falls in expected range.
        /// </summary>
        /// <returns><c>true</c>, if valid, <c>false</c> otherwise.</returns>
        /// <param name="month">Month.</param>
        private static bool MonthValid(int month)
        {
            return month < 13 && month > 0;
        }

        /// <summary>
        /// Checks whether day is valid.
        /// </summary>
        /// <returns><c>true</c>, if valid, <c>false</c> otherwise.</returns>
        /// <param name="day">Day.</param>
        private static bool DayValid(int day)
        {
            return day > 0;
        }
    }
}
