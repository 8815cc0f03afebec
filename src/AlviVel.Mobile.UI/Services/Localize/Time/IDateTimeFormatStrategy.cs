/*
 * Declares formatting of a TimeOfDay and of a Date in a DateTimeViewFormat, month names as a list,
 * and text for a day count; its members parallel ILocalisedDateTimeProvider.
 */
using System.Collections.Generic;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.UI.Services.Localize.Time
{
    public interface IDateTimeFormatStrategy
    {
        string GetFormattedTime(TimeOfDay timeOfDay);
        string GetFormattedDate(Date dateTime, DateTimeViewFormat format);
        IList<string> MonthNames { get; }
        string DaysString(int days);
    }
}
