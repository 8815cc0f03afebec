/*
 * Produces the days-to-go progress message. It reads the remaining value as an int, picks a
 * singular or plural resource key, and localises it. Only the plural template has the count put
 * into it.
 */
using System;
using AlviVel.Common.Awards;
using AlviVel.Common.Localisation;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.Domain.Badges.Text
{
    public class DaysToGoProgressMessageFormatStrategy : ProgressMessageFormatStrategy
    {
        public DaysToGoProgressMessageFormatStrategy(ILocalisationProvider localisationProvider)
            : base(localisationProvider)
        {
            if (localisationProvider == null)
            {
                throw new ArgumentNullException(nameof(localisationProvider));
            }
        }
        
        public override string Format(Progress progress)
        {
            if (progress == null)
            {
                throw new ArgumentNullException(nameof(progress));
            }
            
            // Example: 3 remaining selects "StreakDaysToGoPlural", and {0} in that template
            // becomes 3.
            var daysToGo = progress.ValueRemaining.As<int>();
            var singular = daysToGo == 1;

            // Only exactly 1 is singular, so 0 and negative counts take the plural key.
            var suffix = daysToGo == 1 ? "Singular" : "Plural";
            
            var messageKey = new IdentifierString("StreakDaysToGo") + suffix;

            var resourceIdentifier = BadgeResource(messageKey);
            var template = LocalisationProvider.Localise(resourceIdentifier);
            
            // The singular template is returned as it is, with no string.Format, so it takes no
            // placeholders.
            if (singular)
            {
                return template;
            }

            return string.Format(template, daysToGo);
        }
    }
}
