/*
 * Works out an award's progress for a dog by picking the strategy that the selector returns for a
 * group and running it on the awardable's target. Arguments and result are checked for null, so
 * callers receive either a non-null T or an exception.
 */
using System;
using System.Threading.Tasks;

using AlviVel.Common.Awards;
using AlviVel.Common.Domain;

namespace AlviVel.SDK.Awards
{
    using Strategies;

    public class ProgressCalculator<TGroup, T> : IProgressCalculator<TGroup, T> where T: IAward
    {
        private readonly IStrategySelector<TGroup, T> _strategySelector;

        public ProgressCalculator(IStrategySelector<TGroup, T> strategySelector)
        {
            if (strategySelector == null) throw new ArgumentNullException(nameof(strategySelector), "[NullGuard] strategySelector is null.");

            this._strategySelector = strategySelector;
        }

        public async Task<T> Calculate(TGroup sequence, IAwardable awardable, Dog dog)
        {
            if (sequence == null) throw new ArgumentNullException(nameof(sequence), "[NullGuard] sequence is null.");
            if (awardable == null) throw new ArgumentNullException(nameof(awardable), "[NullGuard] awardable is null.");
            if (dog == null) throw new ArgumentNullException(nameof(dog), "[NullGuard] dog is null.");

            // The strategy is chosen on each call from the given group, and it receives only
            // awardable.Target, not the awardable itself.
            T result = await _strategySelector.GetStrategy(sequence)
                                        .Calculate(dog, awardable.Target);

            // A null strategy result raises InvalidOperationException instead of being returned to
            // the caller.
            if (result == null) throw new InvalidOperationException("[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<T> AlviVel.SDK.Awards.ProgressCalculator`2::Calculate(TGroup,AlviVel.Common.Domain.IAwardable,AlviVel.Common.Domain.Dog)' is null.");

            return result;
        }
    }
}
