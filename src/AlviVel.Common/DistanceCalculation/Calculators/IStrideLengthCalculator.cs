/*
 * Gives a dog's stride length on a date, taking a series of distance adjustments.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.DistanceCalculation.Calculators
{
    public interface IStrideLengthCalculator
    {
        Distance GetStrideLengthOn(Dog dog, DistanceAdjustmentSeries adjustments, Date date);
    }
}
