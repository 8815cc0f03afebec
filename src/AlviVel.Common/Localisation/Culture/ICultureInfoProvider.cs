/*
 * Maps a locale string to its CultureInfo.
 */
using System.Globalization;

namespace AlviVel.Common.Localisation.Culture
{
    public interface ICultureInfoProvider
    {
        CultureInfo GetCulture(string locale);
    }
}
