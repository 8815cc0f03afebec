/*
 * Works out the distance for the day page from raw step blocks. The steps are counted over the day
 * in the dog's time zone, including the first reading of the next date. The owner's distance
 * adjustments are read from the SDK's domain store, and they feed the stride length for that date.
 * The distance calculator then combines the step total and the stride.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.DistanceCalculation;
using AlviVel.Common.DistanceCalculation.Calculators;
using StepBlockSequence = AlviVel.Common.Domain.StepBlockSequence;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Common.Support;
using AlviVel.Common.Timezone;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using AlviVel.Mobile.Models;
using AlviVel.Sdk;

namespace AlviVel.Mobile.UI.Services.Distances
{
    /// <summary>
    /// The day page works the distance out from the day's step blocks (and the first of the next
    /// day) with the dog's stride on that day, the owner's distance calibration applied.
    /// </summary>
    public class DayPageDistanceService : IDayPageDistanceService
    {
        /// <summary>
        /// Used only to read the dog's distance adjustments.
        /// </summary>
        private readonly IValvoLiodk _sdk;
        private readonly IStrideLengthCalculator _strideLengthCalculator;
        private readonly IDistanceCalculator _distanceCalculator;
        private readonly IDogTimeZoneInfoGetter _dogTimeZoneInfoGetter;

        public DayPageDistanceService(IValvoLiodk sdk, IStrideLengthCalculator strideLengthCalculator,
            IDistanceCalculator distanceCalculator, IDogTimeZoneInfoGetter dogTimeZoneInfoGetter)
        {
            _sdk = sdk;
            _strideLengthCalculator = strideLengthCalculator;
            _distanceCalculator = distanceCalculator;
            _dogTimeZoneInfoGetter = dogTimeZoneInfoGetter;
        }

        public async Task<Distance> GetDistance(AlviVel.Common.Domain.Dog dog, (ActivityDay Day, IEnumerable<StepBlock> StepBlocks) dataSource)
        {
            // Each block becomes a StepCount of its time, cumulative count and epoch seconds. The
            // sequence sums the day's steps plus the first reading of the next date, with that day
            // taken in the dog's time zone or defaults.
            var steps = new StepBlockSequence(dataSource.StepBlocks.Select(b => new StepCount(b.DataTime, b.CumulativeStepCount, b.SecondsSinceEpoch)))
                .TotalStepsForDateAndFirstOfNextDate(dataSource.Day.Date, _dogTimeZoneInfoGetter.GetDogTimeZoneInfoWithDefaults(dog));
            // A dog with no stored adjustments gets an empty series, so the stride is worked out
            // without calibration.
            var adjustments = (await _sdk.Domain.Get<DogDistanceAdjustments>(dog.Id))
                .Select(a => a.DistanceAdjustments).OrElse(new DistanceAdjustmentSeries());
            // The stride is taken for the day's own date, so a calibration change on another date
            // does not affect this day.
            return _distanceCalculator.GetDistance(steps, _strideLengthCalculator.GetStrideLengthOn(dog, adjustments, dataSource.Day.Date));
        }
    }
}
