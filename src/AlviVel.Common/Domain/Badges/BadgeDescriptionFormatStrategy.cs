/*
 * Fixes the input of description formatting to a dog, a badge and that badge's already formatted
 * title.
 */
using AlviVel.Common.Domain.Badges.Text;
using AlviVel.Common.Localisation;

namespace AlviVel.Common.Domain.Badges
{
    public abstract class BadgeDescriptionFormatStrategy : TextFormatStrategy<(Dog dog, Badge badge, string title)>
    {
        protected BadgeDescriptionFormatStrategy(ILocalisationProvider localisationProvider) : base(localisationProvider)
        { }
    }
}
