/*
 * Reduces a locale name to its two-letter ISO language code, falling back to "en" for empty or
 * unknown names; only failures while building the culture are logged.
 */
using System.Linq;

namespace AlviVel.Common.Culture
{
    using System;
    using Logging;

    public class CultureConversion
    {
        private readonly ILogger _logger;
        public const string Default = "en";

        public CultureConversion(ILogger logger)
        {
            if (logger == null)
                throw new ArgumentNullException(nameof(logger));
            
            _logger = logger;
        }
        
        public string ToTwoLetterISO(string locale)
        {
            // Null and empty both map to Default without logging.
            if (string.IsNullOrEmpty(locale))
            {
                return Default;
            }

            string twoLetterISOLanguageName;
            try
            {
                // Unknown names are checked first against every culture's name, ignoring case, so
                // they return Default without an exception or log entry.
                if (!DoesCultureExist(locale))
                {
                    return Default;
                }
                
                var culture = new System.Globalization.CultureInfo(locale);
                // For example "fr-CA" gives "fr".
                twoLetterISOLanguageName = culture.TwoLetterISOLanguageName;
            }
            catch (Exception exception) when (exception is ArgumentNullException || exception is System.Globalization.CultureNotFoundException)
            {
                // Construction failures are logged as warnings and mapped to Default rather than
                // thrown.
                _logger.Log(LogEntry.Warn(this, LogData.Create("Local not recognised to be a valid one change it to en", exception)));
                twoLetterISOLanguageName = Default;
            }
            
            return twoLetterISOLanguageName;
        }
        
        private static bool DoesCultureExist(string cultureName)
        {
            return System.Globalization.CultureInfo
                .GetCultures(System.Globalization.CultureTypes.AllCultures)
                .Any(culture => string.Equals(culture.Name, cultureName, 
                    StringComparison.CurrentCultureIgnoreCase));
        }
    }
}
