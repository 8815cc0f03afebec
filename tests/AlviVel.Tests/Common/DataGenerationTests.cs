/*
 * Checks that the test-data factory lays out a weight series at even steps. For three records a
 * day apart from 08:00 on 1 January 2020, the keys must be that time, a day later and two days
 * later, and each value the eleven-kilo weight.
 */
using System.Linq;
using AlviVel.Common.DataGeneration.Factories.DataSync;
using AlviVel.Common.DataGeneration.Factories.Domain;
using AlviVel.Common.DataGeneration.Factories.Support;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using Xunit;

namespace AlviVel.Tests.Common
{
    public class DataGenerationTests
    {
        [Fact]
        public void AWeightSeriesStepsEachRecordOnByTheInterval()
        {
            var start = new UtcTime(2020, 1, 1, 8, 0, 0);
            var parent = new CreateOccurrenceRecordFactory.OccurrenceRecordFactoryTestClass();

            var records = CreateOccurrenceRecordFactory.SeriesOfWeightOccurrenceRecords(
                3, WeightFactory.ElevenKilos, start, TimePeriod.FromDays(1), UserFactory.Default, parent,
                new Occurrence<Weight>(start, WeightFactory.TenKilos)).ToList();

            // Each record's data key is its time, so the keys compare in order against start plus
            // 0, 1 and 2 days.
            Assert.Equal(new[] { start, start.AddPeriod(TimePeriod.FromDays(1)), start.AddPeriod(TimePeriod.FromDays(2)) }, records.Select(r => r.Data.Key));
            Assert.All(records, r => Assert.Equal(WeightFactory.ElevenKilos, r.Data.Value));
        }
    }
}
