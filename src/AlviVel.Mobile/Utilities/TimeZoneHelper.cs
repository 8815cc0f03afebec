/*
 * Checks whether a time zone name can be converted, using a new converter on each call.
 */
namespace AlviVel.Mobile.Utilities
{
    using AlviVel.Common.Legacy.Timezones;

    public class TimeZoneHelper
    {

        public static bool IsConvertableIanaTimeZoneName(string timeZoneName)
        {
            return new IanaTimeZoneNameConverter().IsConvertableTimeZoneName(timeZoneName);
        }

    }
}
