/*
 * Gives a default legacy Dog and a preset builder. Its monitor and breed come from
 * LegacyDogMonitorFactory and LegacyDogBreedFactory, and every other field is fixed except three
 * Guids.
 */
namespace AlviVel.Common.DataGeneration.Factories.Legacy
{
    using System;
    using Builders.Legacy;
    using Common.Legacy.DTO;
    using Common.Legacy.Enums;
    using Common.Time;
    using AlviVel.Common.DataGeneration.Factories.Time;
    using Time;

    public static class LegacyDogFactory
    {
        public static Dog Default => CreateBuilder().Build();

        public static LegacyDogBuilder CreateBuilder()
        {
            // Each call builds a new monitor and breed through their Default properties, so nested
            // ids differ every time. The current weight is 25 kg, the same as the initial weight,
            // with an ideal of 30 kg and a baseline of 10 kg. The time zone is given as the IANA
            // name Europe/London. Profile photo, address and dog ids are new Guids on each call.
            return new LegacyDogBuilder()
                .WithIsFemale(true)
                .WithLastSyncTime(new UtcTime(new Date(2018, 7, 8), new TimeOfDay(12, 0, 0)))
                .WithOverriddenStrideLengthM(1.5)
                .WithProfilePhotoId(Guid.NewGuid())
                .WithAddressId(Guid.NewGuid())
                .WithOverridenGoal(60)
                .WithNeutered(true)
                .WithBirthDate(new Date(2017, 7, 8))
                .WithWeightUnit(WeightUnit.Kilogram)
                .WithWeight(25)
                .WithIdealWeightKg(30)
                .WithIdealWeightSetAtDate(DateFactory.TwentyEighteen.January.First)
                .WithInitialWeightKg(25)
                .WithBaselineWeightKg(10)
                .WithBaselineWeightSetAtDate(DateFactory.TwentyEighteen.June.Third)
                .WithProportionalWeeklyChange(0.03)
                .WithIanaTimeZoneName("Europe/London")
                .WithMonitor(LegacyDogMonitorFactory.Default)
                .WithBreed(LegacyDogBreedFactory.Default)
                .WithName("Lucy")
                .WithLastSettingsChange(new UtcTime(new Date(2018, 6, 3), new TimeOfDay(12, 0, 0)))
                .WithCreatedAt(new UtcTime(new Date(2017, 6, 5), new TimeOfDay(12, 0, 0)))
                .WithLastModified(new UtcTime(new Date(2018, 7, 6), new TimeOfDay(12, 0, 0)))
                .WithId(Guid.NewGuid());
        }
    }
}
