/*
 * Gives one interface for localised time, date, month name and day count formatting, passing each
 * call to a strategy chosen from the current culture. The strategy is chosen once in the
 * constructor, so a later culture change does not affect an existing instance.
 */
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using System;
using System.Collections.Generic;

namespace AlviVel.Mobile.UI.Services.Localize.Time
{
    public class LocalisedDateTimeProvider : ILocalisedDateTimeProvider
    {
        private readonly IDateTimeFormatStrategy _dateTimeFormatStrategy;

        public LocalisedDateTimeProvider(ITimeNow timeNow, ICultureAccessor cultureAccessor, ILogger logger, IPlatformTimeZone platformTimeZone)
        {
            // All four dependencies are checked up front, so a missing one fails here rather than
            // during strategy selection or the first format call.
            if (timeNow == null) throw new ArgumentNullException(nameof(timeNow));
            if (cultureAccessor == null) throw new ArgumentNullException(nameof(cultureAccessor));
            if (logger == null) throw new ArgumentNullException(nameof(logger));
            if (platformTimeZone == null) throw new ArgumentNullException(nameof(platformTimeZone));

            _dateTimeFormatStrategy = DateTimeFormatStrategy.Select(cultureAccessor, timeNow, platformTimeZone, logger);
        }

        public string Get(TimeOfDay timeOfDay) => _dateTimeFormatStrategy.GetFormattedTime(timeOfDay);

        public string Get(Date date, DateTimeViewFormat format) => _dateTimeFormatStrategy.GetFormattedDate(date, format);

        public IList<string> GetMonthNames() => _dateTimeFormatStrategy.MonthNames;

        public string DaysString(int days) => _dateTimeFormatStrategy.DaysString(days);
    }
}
