/*
 * Contract for turning a step count into a distance in kilometres or metres.
 */
namespace AlviVel.Common.Algorithms
{
    public interface IDistanceCalculator
    {
        double GetDistanceInKilometresFromStepCount(int stepCount);

        double GetDistanceInMetresFromStepCount(int stepCount);
    }
}
