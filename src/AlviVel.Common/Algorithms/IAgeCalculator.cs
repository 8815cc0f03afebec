/*
 * Declares whole-number age from a birth date to a given date, in calendar months or calendar
 * weeks.
 */
using AlviVel.Common.Time;

namespace AlviVel.Common.Algorithms
{
    public interface IAgeCalculator
    {
        int InCalendarMonthsOn(Date dateOfBirth, Date givenDate);
        int InCalendarWeeksOn(Date dateOfBirth, Date givenDate);
    }
}
