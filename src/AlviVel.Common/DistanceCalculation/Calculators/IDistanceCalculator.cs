/*
 * Turns a step count and a stride length into a distance.
 */
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.DistanceCalculation.Calculators
{
    public interface IDistanceCalculator
    {
        Distance GetDistance(int stepCount, Distance strideLength);
    }
}
