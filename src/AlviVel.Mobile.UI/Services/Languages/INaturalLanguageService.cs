/*
 * Declares text formatting for approximate time, precise time, distances and dates, with a
 * DateTimeViewFormat and a TimeZoneInfo supplied for dates.
 */
using System;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Services.Localize.Time;

namespace AlviVel.Mobile.UI.Services.Languages
{
    public interface INaturalLanguageService
    {
        /// <summary>
        /// Marked Obsolete, so each use draws a warning pointing to GetApproximateTime; it takes
        /// explicit strings and plurality pairs for minutes, hours and days.
        /// </summary>
        [Obsolete("Use the GetApproximateTime method")]
        string ForTimeSince(
            UtcTime utcTimeFrom,
            UtcTime utcTimeUntil,
            string lessThan1Minute,
            NaturalPluralityPair minutePair, 
            NaturalPluralityPair hourPair, 
            NaturalPluralityPair dayPair);

        string GetApproximateTime(
            TimePeriod timePeriod, 
            bool useContractedLanguage, 
            Maybe<TimePeriod> timePeriodBeforeCountStartsMaybe);

        string GetPreciseTime(
            TimePeriod timePeriod, 
            bool useContractedLanguage);

        /// <summary>
        /// Returns a NaturalLanguageDistance rather than a string.
        /// </summary>
        NaturalLanguageDistance GetDistanceTerms(Distance distance);

        string ToNaturalDate(
            Date date, 
            TimeZoneInfo timeZoneInfo,
            DateTimeViewFormat dateTimeViewFormat);
    }
}
