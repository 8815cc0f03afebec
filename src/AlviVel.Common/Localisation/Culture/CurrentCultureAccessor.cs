/*
 * Returns the current thread's culture at the moment of each call.
 */
using System.Globalization;
using NullGuard;

namespace AlviVel.Common.Localisation.Culture
{
    public class CurrentCultureAccessor : ICultureAccessor
    {
        public CultureInfo GetCurrentCulture()
        {
            return CultureInfo.CurrentCulture;
        }
    }
}
