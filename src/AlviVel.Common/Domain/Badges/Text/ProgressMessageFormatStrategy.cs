/*
 * Base type for strategies that turn Progress into message text through
 * TextFormatStrategy<Progress>.
 */
using AlviVel.Common.Awards;
using AlviVel.Common.Localisation;

namespace AlviVel.Common.Domain.Badges.Text
{
    public abstract class ProgressMessageFormatStrategy : TextFormatStrategy<Progress>
    {
        protected ProgressMessageFormatStrategy(ILocalisationProvider localisationProvider)
            : base(localisationProvider)
        {}
    }
}
