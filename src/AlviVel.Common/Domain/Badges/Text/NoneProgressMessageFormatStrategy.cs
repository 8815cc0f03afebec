/*
 * Progress strategy for the None format: it returns an empty message.
 */
using System;
using AlviVel.Common.Awards;
using AlviVel.Common.Localisation;

namespace AlviVel.Common.Domain.Badges.Text
{
    public class NoneProgressMessageFormatStrategy : ProgressMessageFormatStrategy
    {
        public NoneProgressMessageFormatStrategy(ILocalisationProvider localisationProvider)
            : base(localisationProvider)
        {
            if (localisationProvider == null)
            {
                throw new ArgumentNullException(nameof(localisationProvider));
            }
        }
        
        /// <summary>
        /// Null progress still throws, so callers get the same null rule as from other strategies.
        /// </summary>
        public override string Format(Progress progress)
        {
            if (progress == null)
            {
                throw new ArgumentNullException(nameof(progress));
            }

            // No resource is looked up, so localisation settings have no effect on the result.
            return string.Empty;
        }
    }
}
