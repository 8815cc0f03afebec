using AlviVel.Mobile.Utilities;

namespace AlviVel.Mobile.Services.TimeZoneProvider
{
    /// <inheritdoc cref="ITimeZoneProvider"/>
    public abstract class TimeZoneProviderBase
    {
        private bool _didFallback;
        private string _preFallbackTimeZone;

        /// <summary>
        /// See interface.
        /// </summary>
        public string PreFallbackTimeZoneIdentifer => _preFallbackTimeZone;

        /// <summary>
        /// See interface.
        /// </summary>
        public bool DidFallback => _didFallback;

        /// <summary>
        /// See interface.
        /// </summary>
        public string FallbackTimeZoneIdentifier => "Europe/London";

        /// <summary>
        /// See <see cref="ITimeZoneProvider"/>.
        /// </summary>
        public string InternalTimeZoneIdentifier
        {
            // An unset identifier reads as the fallback and also marks DidFallback, with a null
            // pre-fallback value.
            get => _localTimeZoneName ?? GetFallback(null);
            // Invalid input is never stored; the fallback identifier is stored in its place.
            set => _localTimeZoneName = ValidateIanaTimeZoneStringAndFallBack(value);
        }

        /// <summary>
        /// Determines whether the time zone given can be converted. If it can't convert it, it uses the fallback time zone defined.
        /// </summary>
        /// <param name="timeZoneName">The time zone to validate.</param>
        /// <returns>The valid time zone string or the fallback.</returns>
        protected string ValidateIanaTimeZoneStringAndFallBack(string timeZoneName)
        {
            // Null, empty, or unconvertible names all fall back. Only names the helper accepts are
            // kept as given.
            return string.IsNullOrEmpty(timeZoneName) || !TimeZoneHelper.IsConvertableIanaTimeZoneName(timeZoneName)
                ? GetFallback(timeZoneName)
                : timeZoneName;
        }

        private string GetFallback(string value)
        {
            // Keeps the rejected value so callers can report what was replaced. Once set,
            // DidFallback is never reset, even after a valid value is assigned later.
            _preFallbackTimeZone = value;
            _didFallback = true;
            return FallbackTimeZoneIdentifier;
        }

        string _localTimeZoneName;
    }
}
