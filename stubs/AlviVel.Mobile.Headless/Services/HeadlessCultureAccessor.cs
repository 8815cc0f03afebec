// Stands in for the Android head's NativeAndroidCultureAccessor (AlviVel.Mobile.Droid): the machine's current culture (from LANG / LC_ALL).
using System.Globalization;
using AlviVel.Common.Localisation.Culture;

namespace AlviVel.Mobile.Headless.Services
{
    public class HeadlessCultureAccessor : ICultureAccessor
    {
        public CultureInfo GetCurrentCulture() => CultureInfo.CurrentCulture;
    }
}
