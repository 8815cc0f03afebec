/*
 * Picks one value from weighted options using an injected random source. It keeps only the
 * non-null options with positive weight. It then scales one NextDouble draw by the total weight
 * and walks the options, subtracting each weight, until the point drops below zero.
 */
using System;
using System.Linq;
using AlviVel.Mobile.Utilities.Random;

namespace AlviVel.Mobile.Utilities.Probability
{
    public class ProbabilityPicker<T> : IProbabilityPicker<T>
    {
        private readonly IRandomService _randomService;

        public ProbabilityPicker(IRandomService randomService)
        {
            _randomService = randomService ?? throw new ArgumentNullException(nameof(randomService));
        }

        /// <summary>
        /// Probabilities are weights: they need not add up to 1. Options with no positive weight
        /// are never picked.
        /// </summary>
        public T PickOneFromTheSet(params PossibleOption<T>[] options)
        {
            // A null options array is treated as empty and is rejected below. Null entries, and
            // weights of zero or less, are dropped before the total is taken.
            var candidates = (options ?? Array.Empty<PossibleOption<T>>())
                .Where(option => option != null && option.Probability > 0)
                .ToList();

            if (candidates.Count == 0)
            {
                throw new ArgumentException("At least one option with a positive probability is needed", nameof(options));
            }

            // For example, weights 1 and 3 give a total of 4, and a draw of 0.5 gives a point of
            // 2. The point falls to 1 after the first option and to -2 at the second, so the
            // second option is picked.
            var point = _randomService.NextDouble() * candidates.Sum(option => option.Probability);
            foreach (var option in candidates)
            {
                point -= option.Probability;
                if (point < 0)
                {
                    return option.Value;
                }
            }

            // This is reached only when the point never drops below zero, such as a draw of 1 or
            // rounding in the subtraction. The last candidate is then returned instead of failing.
            return candidates[candidates.Count - 1].Value;
        }
    }
}
