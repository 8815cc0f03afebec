using System;
using JetBrains.Annotations;
using NullGuard;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.DistanceCalculation.Calculators
{
    /// <summary>
    /// Turns a step count into distance using a stride that spans four counted steps.
    /// </summary>
    public class DistanceCalculator : IDistanceCalculator
    {
        private const int StepsPerStride = 4;

        /// <summary>
        /// Calculates the distance which the given number of steps covers based upon a given stride length.
        /// </summary>
        /// <param name="stepCount">Number of steps taken.</param>
        /// <param name="strideLength">Length of a single stride, where four steps can be counted.</param>
        /// <returns>The distance the given number of steps can be expected to cover.</returns>
        [NotNull]
        [Pure]
        public Distance GetDistance(int stepCount, Distance strideLength)
        {
            if(strideLength == null) throw new ArgumentNullException(nameof(strideLength));
            
            // Dividing before multiplying gives one step's length. An 80 cm stride gives 20 cm per
            // step, so 100 steps come to 2000 cm. Zero steps give zero, and negative counts give
            // negative distance.
            return (strideLength / StepsPerStride) * stepCount;
        }
    }
}
