/*
 * Converts time zone names, with a check method and a Try form that returns the result through an
 * out parameter.
 */
namespace AlviVel.Common.Legacy.Timezones
{
    public interface ITimeZoneNameConverter
    {
        bool IsConvertableTimeZoneName(string timeZoneName);
        string ConvertTimeZoneName(string timeZoneName);
        bool TryConvertTimeZoneName(string timeZoneName, out string windows);
    }
}
