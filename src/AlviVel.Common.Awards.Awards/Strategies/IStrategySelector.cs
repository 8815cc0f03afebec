/*
 * Chooses an awarded strategy that produces T from a group value.
 */
namespace AlviVel.Common.Awards.Awards.Strategies
{
    public interface IStrategySelector<in TGroup, T>
    {
        AwardedStrategy<T> GetStrategy(TGroup sequence);
    }
}
