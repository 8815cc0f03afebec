/*
 * Offers the same four operations as IDateTimeFormatStrategy, but with overloaded Get names and
 * GetMonthNames as a method instead of a property.
 */
using System.Collections.Generic;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.UI.Services.Localize.Time
{
    public interface ILocalisedDateTimeProvider
    {
        string Get(TimeOfDay timeOfDay);
        string Get(Date date, DateTimeViewFormat format);
        IList<string> GetMonthNames();
        string DaysString(int days);
    }
}
