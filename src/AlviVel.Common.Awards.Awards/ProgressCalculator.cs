/*
 * Works out progress toward one awardable item. On every call it asks the selector for the group's
 * strategy and runs that strategy with the dog and the item's target. It keeps no state other than
 * the selector.
 */
using System.Threading.Tasks;
using AlviVel.Common.Awards.Awards.Strategies;
using AlviVel.Common.Domain;

namespace AlviVel.Common.Awards.Awards
{
    public class ProgressCalculator<TGroup, T> : IProgressCalculator<TGroup, T> where T : IAward
    {
        private readonly IStrategySelector<TGroup, T> _strategySelector;

        public ProgressCalculator(IStrategySelector<TGroup, T> strategySelector)
        {
            _strategySelector = strategySelector;
        }

        public async Task<T> Calculate(TGroup sequence, IAwardable awardable, Dog dog)
        {
            return await _strategySelector.GetStrategy(sequence).Calculate(dog, awardable.Target);
        }
    }
}
