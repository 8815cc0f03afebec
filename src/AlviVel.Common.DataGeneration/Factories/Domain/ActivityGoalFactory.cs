/*
 * Makes ActivityGoal objects and builders for tests, starting from a breed, a weight taken from
 * that breed, a fixed birth date and optional dog settings.
 */
namespace AlviVel.Common.DataGeneration.Factories.Domain
{
    using Common.Domain;
    using Common.Support.Ranges;
    using Common.Time;
    using Common.UnitOfMeasure;
    using DataGeneration.Factories.Time;
    using AlviVel.Maybe;

    public static class ActivityGoalFactory
    {
        public static Common.Support.ActivityGoal ForBreed(DogBreed breed)
        {
            return CreateBuilderWithBreed(breed).Build();
        }

        public static Common.DataGeneration.Builders.Support.ActivityGoalBuilder CreateBuilder()
        {
            // When the caller gives no breed, DogBreedFactory.LongStride is used.
            return CreateBuilderWithBreed(DogBreedFactory.LongStride);
        }

        public static Common.DataGeneration.Builders.Support.ActivityGoalBuilder CreateBuilderWithBreed(DogBreed breed)
        {
            // The weight is the midpoint of the breed's kilogram range, so a 20 to 30 kg range
            // gives 25 kg. The birth date is fixed, so a goal that depends on age stays the same
            // from run to run.
            return new Common.DataGeneration.Builders.Support.ActivityGoalBuilder()
                .WithBreed(breed)
                .WithWeight(Common.UnitOfMeasure.Weight.From(WeightUnit.Kilogram, breed.WeightRangeInKg.GetMidpoint()))
                .WithDateOfBirth(new Common.Support.DateOfBirth(new Date(2018, 1, 1), false));
        }

        /// <summary>
        /// Builds a breed with breedGoal and settings that carry overriddenGoal (Nothing means no
        /// override), then places both on the default builder. The weight still comes from the
        /// LongStride midpoint, because this method does not work it out again for the new breed.
        /// </summary>
        public static Common.Support.ActivityGoal WithOverriddenAt(int breedGoal, Maybe<int> overriddenGoal, Date dateOfBirth)
        {
            var breed = DogBreedFactory
                .CreateBuilder()
                .WithDailyExerciseGoalInMinutes(breedGoal)
                .Build();

            var settings = DogSettingsFactory
                .CreateBuilder()
                .WithOverriddenActivityGoalInMinutes(overriddenGoal)
                .Build();

            return CreateBuilder()
                .WithBreed(breed)
                .WithDateOfBirth(new Common.Support.DateOfBirth(dateOfBirth, false))
                .WithDogSettings(settings)
                .Build();
        }
    }
}
