/*
 * Builds UserSettings with a new id and user id, stamps from an hour ago, British English culture,
 * nudging on, and kilometres and kilograms.
 */
using System;
using System.Globalization;
using AlviVel.Common.DataGeneration.Builders.Domain;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Common.Domain;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.DataGeneration.Factories.Domain
{
    public static class UserSettingsFactory
    {
        public static UserSettings Default => GetBuilder().Build();

        /// <summary>
        /// Each call draws a new user id that is tied to no User. Callers that need a link must
        /// override it.
        /// </summary>
        public static UserSettingsBuilder GetBuilder()
        {
            return new UserSettingsBuilder()
                .WithId(Guid.NewGuid())
                .WithCreated(TraceableTimestampFactory.ByAppAnHourAgo)
                .WithModified(TraceableTimestampFactory.ByAppAnHourAgo)
                .WithCultureInfo(new CultureInfo("en-GB"))
                .WithDoNotNudge(false)
                .WithPreferredDistanceUnit(DistanceUnit.Kilometre)
                .WithPreferredWeightUnit(WeightUnit.Kilogram)
                .WithUserId(Guid.NewGuid());
        }
    }
}
