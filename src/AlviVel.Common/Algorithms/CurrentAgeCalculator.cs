/*
 * Turns the current moment into a calendar Date in the dog's time zone through ITimeNow, then
 * passes that date and the birth date to an IAgeCalculator. The day boundary is therefore the one
 * in the given zone. Each method checks its arguments, resolves today, then delegates.
 */
using System;
using AlviVel.Common.Time;

namespace AlviVel.Common.Algorithms
{
    public class CurrentAgeCalculator
    {
        private readonly IAgeCalculator _ageCalculator;
        private readonly ITimeNow _timeNow;

        public CurrentAgeCalculator(IAgeCalculator ageCalculator, ITimeNow timeNow)
        {
            if (ageCalculator == null) throw new ArgumentNullException(nameof(ageCalculator));
            if (timeNow == null) throw new ArgumentNullException(nameof(timeNow));
            _ageCalculator = ageCalculator;
            _timeNow = timeNow;
        }

        public int InCalendarMonths(Date dateOfBirth, TimeZoneInfo dogTimeZone)
        {
            if (dateOfBirth == null) throw new ArgumentNullException(nameof(dateOfBirth));
            if (dogTimeZone == null) throw new ArgumentNullException(nameof(dogTimeZone));
            // Resolved on every call, so two calls around midnight in that zone can see different
            // dates and different ages.
            var currentDate = _timeNow.DateNow(dogTimeZone);
            return _ageCalculator.InCalendarMonthsOn(dateOfBirth, currentDate);
        }

        public int InWeeks(Date dateOfBirth, TimeZoneInfo dogTimeZone)
        {
            if (dateOfBirth == null) throw new ArgumentNullException(nameof(dateOfBirth));
            if (dogTimeZone == null) throw new ArgumentNullException(nameof(dogTimeZone));
            var currentDate = _timeNow.DateNow(dogTimeZone);
            return _ageCalculator.InCalendarWeeksOn(dateOfBirth, currentDate);
        }
    }
}
