/*
 * Works out progress toward a distance badge. It loads the dog's step blocks and keeps those
 * between the badge start and now, newest first. It totals their steps through StepBlockSequence
 * and turns the steps into metres with a calculator built for the dog and today's local date. It
 * then compares that distance with the target Distance, returning the fraction and the distance
 * that remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Algorithms;
using AlviVel.Common.Awards;
using AlviVel.Common.Awards.Strategies;
using AlviVel.Common.Domain;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Common.Typing;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Common.Validation;
using AlviVel.Maybe;

namespace AlviVel.SDK.Awards.Strategies
{
    public class DistanceStrategy : BadgeStrategy
    {
        private readonly ITimeNow _timeNow;
        private readonly UtcTime _badgeValidFrom;
        private readonly IStepBlocksAccessor _stepBlocksAccessor;
        private readonly ITimeZoneNameConverter _timeZoneNameConverter;
        private readonly IPlatformTimeZone _platformTimeZone;
        public DistanceStrategy(ITimeNow timeNow, UtcTime badgeValidFrom, IStepBlocksAccessor stepBlocksAccessor, ITimeZoneNameConverter timeZoneNameConverter, IPlatformTimeZone platformTimeZone) : base(TriggerType.AllTriggers)
        {
            _timeNow = Guard.AgainstNull(timeNow, nameof(timeNow));
            _badgeValidFrom = Guard.AgainstNull(badgeValidFrom, nameof(badgeValidFrom));
            _stepBlocksAccessor = Guard.AgainstNull(stepBlocksAccessor, nameof(stepBlocksAccessor));
            _timeZoneNameConverter = Guard.AgainstNull(timeZoneNameConverter, nameof(timeZoneNameConverter));
            _platformTimeZone = Guard.AgainstNull(platformTimeZone, nameof(platformTimeZone));
        }

        public override async Task<Progress> Calculate(Dog dog, RuntimeTypedObject targetValue)
        {
            Guard.AgainstNull(dog, nameof(dog));
            Guard.AgainstNull(targetValue, nameof(targetValue));

            var target = Target(targetValue);

            var stepBlocks = await _stepBlocksAccessor.GetStepBlocks(dog);
            // Both bounds are inclusive, so blocks timed exactly at the badge start or at now are
            // counted.
            var filteredBlocks = stepBlocks.Where(d => d.DataTime >= _badgeValidFrom && d.DataTime <= _timeNow.UtcNow).OrderByDescending(d => d.DataTime).ToList();
            var totalDist = TotalDistance(dog, filteredBlocks);

            double progress = 0;
            var value = target;

            // A total of zero metres leaves progress 0 and the full target as the remaining value.
            if (totalDist.In(DistanceUnit.Metre) > 0)
            {
                // Both sides are compared in metres, so the unit of the target does not matter.
                // For example, a 5 km target and 2000 m walked give progress 2000/5000 = 0.4, and
                // value is target minus total.
                if (totalDist.In(DistanceUnit.Metre) < target.In(DistanceUnit.Metre))
                {
                    value = target - totalDist;
                    progress = (totalDist.In(DistanceUnit.Metre) / target.In(DistanceUnit.Metre));
                }
                else
                {
                    // Reaching or passing the target leaves zero metres remaining and progress 1.
                    value = Distance.From(DistanceUnit.Metre, 0);
                    progress = 1;
                }
            }

            return new Progress(progress, new RuntimeTypedObject(value));
        }

        private Distance Target(RuntimeTypedObject targetValue)
        {
            // The target value must be convertible by As<Distance>.
            return targetValue.As<Distance>();
        }

        private Distance TotalDistance(Dog dog, List<StepBlock> stepBlocks)
        {
            // Each block becomes a StepCount built from its time, cumulative step count and epoch
            // seconds, and TotalSteps derives the total from that sequence.
            var totalNumSteps = new StepBlockSequence(stepBlocks.Select(b => new Common.Support.StepCount(b.DataTime, b.CumulativeStepCount, b.SecondsSinceEpoch))).TotalSteps();
            // The time zone is chosen the same way as elsewhere: the dog's setting first, then the
            // platform zone.
            var timeZoneInfo = dog.Settings.TimeZoneInfo(_timeZoneNameConverter).OrElse(_platformTimeZone.PlatformTimeZone);
            var distanceCalc = GetDistanceCalculator(dog, timeZoneInfo);
            var dist = distanceCalc.GetDistanceInMetresFromStepCount(totalNumSteps);
            return Distance.From(DistanceUnit.Metre, dist);
        }

        /// <summary>
        /// This is virtual, so a subclass can supply another calculator. The default is built from
        /// the dog and today's date in the given zone.
        /// </summary>
        protected virtual IDistanceCalculator GetDistanceCalculator(Dog dog, TimeZoneInfo timeZoneInfo)
        {
            return new DistanceCalculator(dog, _timeNow.DateNow(timeZoneInfo));
        }
    }
}
