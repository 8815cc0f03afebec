/*
 * Offers the same operations as the format strategy under shorter names, except that month names
 * come from a method instead of a property.
 */
using System.Collections.Generic;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.Services.Localize.Time
{
    public interface ILocalisedDateTimeProvider
    {
        string Get(TimeOfDay timeOfDay);

        string Get(Date date, DateTimeViewFormat format);

        IList<string> GetMonthNames();

        string DaysString(int days);
    }
}
