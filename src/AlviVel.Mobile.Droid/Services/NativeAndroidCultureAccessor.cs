using System.Globalization;
using AlviVel.Common.Localisation.Culture;

namespace AlviVel.Mobile.Droid.Services
{
    /// <summary>
    /// Gives the culture of the device's language setting (Java's default locale); a locale .NET
    /// does not know falls back to its language alone, then to the invariant culture.
    /// </summary>
    public class NativeAndroidCultureAccessor : ICultureAccessor
    {
        public CultureInfo GetCurrentCulture()
        {
            var locale = Java.Util.Locale.Default;
            try
            {
                return new CultureInfo(locale.ToLanguageTag());
            }
            catch (CultureNotFoundException)
            {
                try
                {
                    return new CultureInfo(locale.Language);
                }
                catch (CultureNotFoundException)
                {
                    return CultureInfo.InvariantCulture;
                }
            }
        }
    }
}
