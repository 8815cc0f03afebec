/*
 * Maps a ProgressMessageFormat value to the strategy that writes the progress message. DaysToGo
 * selects the localised countdown and None selects the strategy that always returns an empty
 * string. Both are built with the one localisation provider injected here. Any other value is
 * rejected with ArgumentOutOfRangeException.
 */
using System;
using AlviVel.Common.Awards;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Localisation;

namespace AlviVel.Common.Domain.Badges.Text
{
    public class ProgressMessageFormatStrategySelector : IConditionalSelector<ProgressMessageFormat, ProgressMessageFormatStrategy>
    {
        private readonly ILocalisationProvider _localisationProvider;

        public ProgressMessageFormatStrategySelector(ILocalisationProvider localisationProvider)
        {
            if (localisationProvider == null)
            {
                throw new ArgumentNullException(nameof(localisationProvider));
            }
            
            _localisationProvider = localisationProvider;
        }

        /// <summary>
        /// Each call builds a new strategy, so the returned object is not shared with other
        /// callers.
        /// </summary>
        public ProgressMessageFormatStrategy SelectUsing(ProgressMessageFormat format)
        {
            switch (format)
            {
                case ProgressMessageFormat.DaysToGo:
                    return new DaysToGoProgressMessageFormatStrategy(_localisationProvider)
                           ?? throw new InvalidOperationException();
             
                case ProgressMessageFormat.None:
                    return new NoneProgressMessageFormatStrategy(_localisationProvider)
                           ?? throw new InvalidOperationException();
                
                default:
                    // A null message argument leaves ArgumentOutOfRangeException to use its
                    // default message.
                    throw new ArgumentOutOfRangeException(nameof(format), format, null);
            }
        }
    }
}
