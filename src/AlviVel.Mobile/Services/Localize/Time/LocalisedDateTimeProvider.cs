/*
 * Exposes localized date, time, month-name and day-count text by delegating every call to one
 * format strategy. DateTimeFormatStrategy.Select picks that strategy once, in the constructor,
 * from the culture accessor, clock, time zone and logger, after each of them has been checked for
 * null.
 */
using System;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.Services.Localize.Time
{
    public class LocalisedDateTimeProvider : ILocalisedDateTimeProvider
    {
        private readonly IDateTimeFormatStrategy _dateTimeFormatStrategy;

        public LocalisedDateTimeProvider(
            ITimeNow timeNow,
            ICultureAccessor cultureAccessor,
            ILogger logger,
            IPlatformTimeZone platformTimeZone)
        {
            if (timeNow == null)
            {
                throw new ArgumentNullException(nameof(timeNow));
            }
            if (cultureAccessor == null)
            {
                throw new ArgumentNullException(nameof(cultureAccessor));
            }
            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }
            if (platformTimeZone == null)
            {
                throw new ArgumentNullException(nameof(platformTimeZone));
            }

            // The null checks above throw before Select is reached, so Select is never given a
            // missing dependency.
            _dateTimeFormatStrategy = DateTimeFormatStrategy.Select(cultureAccessor, timeNow, platformTimeZone, logger);
        }

        public string Get(TimeOfDay timeOfDay)
        {
            return _dateTimeFormatStrategy.GetFormattedTime(timeOfDay);
        }

        public string Get(Date date, DateTimeViewFormat format)
        {
            return _dateTimeFormatStrategy.GetFormattedDate(date, format);
        }

        public System.Collections.Generic.IList<string> GetMonthNames()
        {
            return _dateTimeFormatStrategy.MonthNames;
        }

        /// <summary>
        /// Only day counts are exposed; the strategy's month and year count strings are not
        /// reachable through this provider.
        /// </summary>
        public string DaysString(int days)
        {
            return _dateTimeFormatStrategy.DaysString(days);
        }
    }
}
