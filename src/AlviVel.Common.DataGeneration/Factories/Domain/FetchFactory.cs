/*
 * Builds Fetch test values from a builder preset with a new monitor id, block counts, a start
 * stamp and a V2 monitor status.
 */
using System;
using AlviVel.Common.DataGeneration.Builders.Domain.Fetching;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Fetching;
using AlviVel.Common.Identification;
using AlviVel.Common.Shared.Enums;

namespace AlviVel.Common.DataGeneration.Factories.Domain
{
    public static class FetchFactory
    {
        public static Fetch Default => CreateBuilder.Build();

        /// <summary>
        /// Each read returns a new builder with a different monitor Guid. Callers can override any
        /// preset before calling Build.
        /// </summary>
        public static FetchBuilder CreateBuilder =>
            new FetchBuilder()
                .WithMonitorId(new Id<Monitor>(Guid.NewGuid()))
                .WithNumberOfActivityBlocks(144)
                .WithNumberOfStepBlocks(100)
                .WithStartStamp(1)
                .WithStatus(new MonitorStatus(MonitorModelVersion.V2, 0));
    }
}
