/*
 * Base for strategies whose calculation yields a single Progress value.
 */
namespace AlviVel.Common.Awards.Awards.Strategies
{
    public abstract class BadgeStrategy : AwardedStrategy<Progress>
    {
        protected BadgeStrategy(TriggerType triggers) : base(triggers) {}
    }
}
