/*
 * Makes Fetches aggregates for tests from any number of fetch occurrences, with a new id and both
 * timestamps from ByAppAtNow.
 */
namespace AlviVel.Common.DataGeneration.Factories.Domain
{
    using System;
    using Common.Domain.Fetching;
    using Common.Support;
    using AlviVel.Common.DataGeneration.Factories.Timestamp;
    using AlviVel.Common.Domain;
    using AlviVel.Common.Identification;

    public static class FetchesFactory
    {
        public static AlviVel.Common.Domain.Fetching.Fetches WithFetches(params Occurrence<Fetch>[] fetches)
        {
            return new Common.Domain.Fetching.Fetches(
                Guid.NewGuid(),
                TraceableTimestampFactory.ByAppAtNow,
                TraceableTimestampFactory.ByAppAtNow,
                new FetchSeries(fetches));
        }

        /// <summary>
        /// Hands a zero-length array to WithFetches, so every read gives a new, empty Fetches with
        /// its own id.
        /// </summary>
        public static AlviVel.Common.Domain.Fetching.Fetches Empty => WithFetches(Array.Empty<Occurrence<Fetch>>());
    }
}
