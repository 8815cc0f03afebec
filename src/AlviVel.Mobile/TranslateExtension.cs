/*
 * Translates a XAML text key through a localisation provider, taken from the constructor or
 * resolved from the IoC container when none is given.
 */
using System;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Services.Localize;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        private readonly ILocalisationProvider _localisationProvider;
        private readonly ILogger _logger;

        /// <summary>
        /// XAML creates the extension through this constructor, so both dependencies are resolved
        /// from the container.
        /// </summary>
        public TranslateExtension() : this(null, null)
        {
        }

        public TranslateExtension(ILocalisationProvider localizationProvider,
                                  ILogger logger)
        {
            try
            {
                // The logger is resolved first so it can record a failure to resolve the provider;
                // if the logger itself fails, _logger stays null and the null-conditional call
                // skips logging.
                _logger = logger ?? IoC.AlviVelIoC.Resolve<ILogger>();
                _localisationProvider = localizationProvider ?? IoC.AlviVelIoC.Resolve<ILocalisationProvider>();
            }
            catch (Exception ex)
            {
                _logger?.Log(LogEntry.Error(this, LogData.Create(ex,
                                  "Could not load culture info from dependency service in Translate Extension, default culture used")));
            }
        }

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // A null key returns an empty string without any lookup.
            return Text == null ? "" : _localisationProvider.GetValueOrKey(Text, true);
        }
    }
}
