/*
 * Converts a dog's step count into distance. The length of one step is fixed once, at
 * construction, from the dog's stride length on a given date. That stride length is split over
 * four steps per stride, then divided by 1000 for kilometres, so each conversion is a single
 * multiplication.
 */
using System;
using AlviVel.Common.Domain;
using AlviVel.Common.Time;

namespace AlviVel.Common.Algorithms
{
    public class DistanceCalculator : IDistanceCalculator
    {
        private const int MetresPerKilometre = 1000;
        private const int StepsPerStride = 4;

        private readonly double _kilometresPerStep;
        private readonly double _metresPerStep;

        public DistanceCalculator(Dog dog, Date date)
        {
            if (dog == null) throw new ArgumentNullException(paramName: nameof(dog), message: "[NullGuard] dog is null.");
            if (date == null) throw new ArgumentNullException(paramName: nameof(date), message: "[NullGuard] date is null.");
            // An undefined date is rejected because the stride length is looked up for one
            // concrete day.
            if (date.IsUndefined) throw new ArgumentException(nameof(date));
            _metresPerStep = dog.GetStrideLengthOn(date) / StepsPerStride;
            // Kilometres are derived from the per-step metres, so the two methods always agree by
            // a factor of 1000.
            _kilometresPerStep = _metresPerStep / MetresPerKilometre;
        }

        public double GetDistanceInKilometresFromStepCount(int stepCount)
        {
            // With 0.3 metres per step, 1000 steps gives 0.3 kilometres; zero or negative counts
            // scale the same way.
            return stepCount * _kilometresPerStep;
        }

        public double GetDistanceInMetresFromStepCount(int stepCount)
        {
            // With 0.3 metres per step, 1000 steps gives 300 metres.
            return stepCount * _metresPerStep;
        }
    }
}
