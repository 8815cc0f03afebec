/*
 * Supplies a fixed fictional Address for tests, either built at once or as a preset builder that
 * callers change before calling Build.
 */
using System;
using AlviVel.Common.DataGeneration.Builders.Domain;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Common.Domain;

namespace AlviVel.Common.DataGeneration.Factories
{
    public static class AddressFactory
    {
        /// <summary>
        /// Each read runs GetBuilder again, so two addresses from this property carry different
        /// Guid Ids.
        /// </summary>
        public static Address FictionalCambridge => GetBuilder.Build();

        /// <summary>
        /// Created and LastModified come from two separate clock reads, so they can differ by a few
        /// ticks.
        /// </summary>
        public static AddressBuilder GetBuilder => new AddressBuilder()
                                                 .WithId(Guid.NewGuid())
                                                 .WithAddressLineOne("AlviVel One")
                                                 .WithAddressLineTwo("AlviVel Two")
                                                 .WithTownOrCity("AlviVel")
                                                 .WithCountyOrState("PitPatopia")
                                                 .WithCountryAlpha2Code("PP")
                                                 .WithPostalCode("CM22CM")
                                                 .WithCreated(TraceableTimestampFactory.ByAppAnHourAgo)
                                                 .WithLastModified(TraceableTimestampFactory.ByAppAnHourAgo);
    }
}
