/*
 * Base type for strategies that turn a Badge into title text, passing the localisation provider to
 * TextFormatStrategy<Badge>.
 */
using AlviVel.Common.Awards;
using AlviVel.Common.Localisation;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.Domain.Badges.Text
{
    public abstract class BadgeTitleFormatStrategy : TextFormatStrategy<Badge>
    {
        protected BadgeTitleFormatStrategy(ILocalisationProvider localisationProvider)
            : base(localisationProvider)
        {}
    }
}
