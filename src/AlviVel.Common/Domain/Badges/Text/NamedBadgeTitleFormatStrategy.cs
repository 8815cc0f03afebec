/*
 * Formats a title as the localised text of the badge's instance title key; no other badge data
 * goes into it.
 */
using System;
using AlviVel.Common.Awards;
using AlviVel.Common.Localisation;

namespace AlviVel.Common.Domain.Badges.Text
{
    public class NamedBadgeTitleFormatStrategy : BadgeTitleFormatStrategy
    {
        public NamedBadgeTitleFormatStrategy(ILocalisationProvider localisationProvider) : base(localisationProvider)
        {
            if (localisationProvider == null)
            {
                throw new ArgumentNullException(nameof(localisationProvider));
            }
        }
        
        public override string Format(Badge badge)
        {
            if (badge == null)
            {
                throw new ArgumentNullException(nameof(badge));
            }
            
            // Takes Value of the optional instance title key, so badges using the Named format
            // need that key set.
            var resourceIdentifier = BadgeResource(badge.Text.InstanceTitleKeyBase.Value);
            return LocalisationProvider.Localise(resourceIdentifier);           
        }
    }
}
