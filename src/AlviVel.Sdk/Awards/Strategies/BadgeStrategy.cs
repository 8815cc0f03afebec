/*
 * Badge strategies are award strategies whose result is a Progress.
 */
using AlviVel.Common.Awards;

namespace AlviVel.SDK.Awards.Strategies
{
    public abstract class BadgeStrategy : AwardedStrategy<Progress>
    {
        protected BadgeStrategy(TriggerType triggers) : base(triggers)
        {
        }
    }
}
