/*
 * Gives the culture currently in effect, as a CultureInfo.
 */
using System.Globalization;

namespace AlviVel.Common.Localisation.Culture
{
    public interface ICultureAccessor
    {
        CultureInfo GetCurrentCulture();
    }
}
