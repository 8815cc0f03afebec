/*
 * Formats TimeOfDay and Date values as strings according to a DateTimeViewFormat, exposes the
 * month names, and renders a count of days as text.
 */
using System.Collections.Generic;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.Services.Localize.Time
{
    public interface IDateTimeFormatStrategy
    {
        string GetFormattedTime(TimeOfDay timeOfDay);
        string GetFormattedDate(Date dateTime, DateTimeViewFormat format);
        IList<string> MonthNames { get; }

        string DaysString(int days);

    }
}
