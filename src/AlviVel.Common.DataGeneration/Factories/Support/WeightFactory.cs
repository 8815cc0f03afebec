/*
 * Supplies Weight test values: fixed kilogram and pound constants, a seeded random weight series
 * between two times, and a standard series of six kilogram readings at set hours after a start
 * day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Domain.ParameterSeries;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.DataGeneration.Factories.Support
{
    public static class WeightFactory
    {
        public static Weight ElevenKilos => Weight.From(WeightUnit.Kilogram, 11);
        public static Weight TenKilos => Weight.From(WeightUnit.Kilogram, 10);
        public static Weight TwoPounds => Weight.From(WeightUnit.Pound, 2);

        public static Weight FifteenPounds => Weight.From(WeightUnit.Pound, 15);

        public static WeightSeries GenerateRandomTimeSeries(UtcTimeRange range, Range<int> weightRange)
        {
            return new WeightSeries(GenerateRandomOccurences(range, weightRange));
        }

        public static IEnumerable<Occurrence<Weight>> GenerateRandomOccurences(
            UtcTimeRange range,
            Range<int> weightRange)
        {
            var occurrences = new List<Occurrence<Weight>>();

            UtcTime offsetTime = range.Minimum;
            // Seeding with the minimum weight makes the output repeatable for a given time range
            // and weight minimum.
            var random = new Random(Convert.ToInt32(weightRange.Minimum));

            // Includes range.Maximum; each step adds Next(1, 3), which is one or two days, so
            // readings are one or two days apart.
            while (offsetTime <= range.Maximum)
            {
                // Scales NextDouble into the range from Minimum up to but not including Maximum; a
                // range of 10 to 12 with NextDouble 0.25 gives 10.5 kg.
                var weight = (random.NextDouble() * (weightRange.Maximum - weightRange.Minimum)) + weightRange.Minimum;

                var occurrence = new Occurrence<Weight>(offsetTime, Weight.From(WeightUnit.Kilogram, weight));

                occurrences.Add(occurrence);

                offsetTime = offsetTime.AddDays(random.Next(1, 3));
            }

            return occurrences;
        }

        public static WeightSeries GenerateStandardTimeSeries(Date startDate)
        {
            return new WeightSeries(GenerateStandardOccurences(startDate));
        }

        public static IEnumerable<Occurrence<Weight>> GenerateStandardOccurences(Date startDate)
        {
            var hoursAndWeights = new Dictionary<int, double>();
            hoursAndWeights.Add(10, 12);
            hoursAndWeights.Add(16, 11.5);
            hoursAndWeights.Add(35, 11.6);
            hoursAndWeights.Add(41, 11.9);
            hoursAndWeights.Add(60, 11.7);
            hoursAndWeights.Add(106, 11.8);

            // Keys are hours after midnight of startDate, so 106 is four days and ten hours later;
            // values are kilograms.
            var startTime = new UtcTime(startDate, TimeOfDay.StartOfDay);

            return new List<Occurrence<Weight>>(hoursAndWeights.Select(
                hourAndWeight => new Occurrence<Weight>(
                    startTime.AddHours(hourAndWeight.Key),
                    Weight.From(WeightUnit.Kilogram, hourAndWeight.Value))));
        }
    }
}
