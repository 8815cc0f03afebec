/*
 * Answers every culture request with one culture, fixed at construction from a language name.
 */
using System.Globalization;
using AlviVel.Common.Localisation.Culture;

namespace AlviVel.Mobile.UI.Services.Languages.Localisation
{
    public class SpecificLanguageCultureAccessor : ICultureAccessor
    {
        private readonly CultureInfo _cultureInfo;

        public SpecificLanguageCultureAccessor(string language)
        {
            // GetCultureInfo throws CultureNotFoundException for an unknown name, so a bad
            // language fails when the accessor is built.
            _cultureInfo = CultureInfo.GetCultureInfo(language);
        }

        public CultureInfo GetCurrentCulture()
        {
            return _cultureInfo;
        }
    }
}
