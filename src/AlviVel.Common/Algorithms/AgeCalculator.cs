/*
 * Computes whole-unit ages between two Dates: calendar months from the month and year difference
 * with a day-of-month correction, and weeks as complete seven-day spans. A given date earlier than
 * the birth date yields 0 in both methods.
 */
using System;
using AlviVel.Common.Time;

namespace AlviVel.Common.Algorithms
{
    public class AgeCalculator : IAgeCalculator
    {
        private const int MonthsInYear = 12;

        public int InCalendarMonthsOn(Date dateOfBirth, Date givenDate)
        {
            if (dateOfBirth == null) throw new ArgumentNullException(nameof(dateOfBirth));
            if (givenDate == null) throw new ArgumentNullException(nameof(givenDate));
            if (givenDate < dateOfBirth) return 0;

            // Raw month count before days are considered, e.g. birth month 3 and given month 5 of
            // the following year: 5 - 3 + 12 = 14.
            var difference = givenDate.Month - dateOfBirth.Month + (givenDate.Year - dateOfBirth.Year) * MonthsInYear;

            // A month counts only once the birth day-of-month is reached, except on the given
            // month's last day, so a birth on the 31st counts a full month on the 30th of a 30-day
            // month.
            if (givenDate.Day < dateOfBirth.Day && givenDate.NumberOfDaysInMonth() != givenDate.Day)
            {
                difference -= 1;
            }

            return difference;
        }

        public int InCalendarWeeksOn(Date dateOfBirth, Date givenDate)
        {
            if (dateOfBirth == null) throw new ArgumentNullException(nameof(dateOfBirth));
            if (givenDate == null) throw new ArgumentNullException(nameof(givenDate));
            if (givenDate < dateOfBirth) return 0;

            // Whole days divided by 7 and floored, so 20 days gives 2.857 and returns 2.
            var difference = (givenDate.NumberOfDaysSince(dateOfBirth) / 7d);
            return (int)Math.Floor(difference);
        }
    }
}
