/*
 * Holds the member-mapping options that the partial ModelMappingProfile applies to AutoMapper maps
 * between legacy mobile models and basic or domain types. Each option returns an action that
 * configures one destination member through MapFrom. Between the two sides they turn nullable
 * values into Maybe and back, and empty strings into null value objects. They also build millivolt
 * readings into Voltage and pairs of numbers into ordered ranges. Nested objects are mapped
 * through the resolution context's mapper, so those type maps must also exist in the same
 * configuration.
 */
using System;
using AutoMapper;
using AlviVel.Common.Basic;
using AlviVel.Common.Shared.DataTransfer;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using DogEntity = AlviVel.Common.Domain.Dog;
using Gender = AlviVel.Common.Enums.Gender;
using LegacyAddress = AlviVel.Mobile.Models.Address;

namespace AlviVel.Mobile.UI.Services.Mapping
{
    using Dog = AlviVel.Mobile.Models.Dog;
    using DogBreed = AlviVel.Mobile.Models.DogBreed;
    using Monitor = AlviVel.Mobile.Models.Monitor;
    using User = AlviVel.Mobile.Models.User;

    public static partial class ModelMappingProfile
    {
        /// <summary>
        /// A membership that is present gives its inner Id; otherwise the legacy dog gets null.
        /// </summary>
        private static Action<IMemberConfigurationExpression<DogEntity, Dog, Guid?>> ForLegacyDogMembershipId() =>
            o => o.MapFrom(s => s.MembershipId.HasValue ? (Guid?)s.MembershipId.Value.Id : null);

        /// <summary>
        /// The address is mapped with the running mapper, which needs a type map to LegacyAddress
        /// or AutoMapper throws at map time; a user with no address gets null.
        /// </summary>
        private static Action<IMemberConfigurationExpression<UserBasic, User, LegacyAddress>> ForBasicUsersAddress() =>
            o => o.MapFrom((s, d, m, rc) => s.ContactDetails.Address.HasValue
                ? rc.Mapper.Map<LegacyAddress>(s.ContactDetails.Address.Value)
                : null);

        /// <summary>
        /// The first and last names are wrapped together as given.
        /// </summary>
        private static Action<IMemberConfigurationExpression<User, UserBasic, Names>> ForLegacyDogFullName() =>
            o => o.MapFrom(s => new Names(s.FirstName, s.LastName));

        /// <summary>
        /// Any gender other than Female, unknown ones included, maps to false.
        /// </summary>
        private static Action<IMemberConfigurationExpression<DogBasic, Dog, bool>> ForDogBasicToLegacyIsFemale() =>
            o => o.MapFrom(s => s.Gender == Gender.Female);

        /// <summary>
        /// A present photo id becomes a nullable Guid; otherwise null.
        /// </summary>
        private static Action<IMemberConfigurationExpression<DogBasic, Dog, Guid?>> ForDogBasicToLegacyDogProfilePhotoId() =>
            o => o.MapFrom(s => s.ProfilePhotoId.HasValue ? (Guid?)s.ProfilePhotoId.Value : null);

        private static Action<IMemberConfigurationExpression<Dog, DogBasic, NonEmptyString>> ForLegacyToBasicDogName() =>
            o => o.MapFrom(s => new NonEmptyString(s.Name));

        /// <summary>
        /// The legacy birth date and its guess flag travel together into one DateOfBirth.
        /// </summary>
        private static Action<IMemberConfigurationExpression<Dog, DogBasic, DateOfBirth>> ForLegacyToBasicDogDateOfBirth() =>
            o => o.MapFrom(s => new DateOfBirth(s.BirthDate, s.BirthDateGuess));

        /// <summary>
        /// A null legacy monitor gives Nothing; otherwise it is mapped through the mapper's
        /// MonitorBasic map and wrapped.
        /// </summary>
        private static Action<IMemberConfigurationExpression<Dog, DogBasic, Maybe<MonitorBasic>>> ForLegacyToBasicDogMonitor() =>
            o => o.MapFrom((s, d, m, rc) => s.Monitor != null
                ? rc.Mapper.Map<MonitorBasic>(s.Monitor).ToMaybe()
                : Maybe<MonitorBasic>.Nothing);

        // The legacy dog holds no step count, so the steps start empty like the activity.
        private static Action<IMemberConfigurationExpression<Dog, DogBasic, StepsBasic>> ForLegacyToBasicDogSteps() =>
            o => o.MapFrom(s => CreateEmptySteps(s));

        /// <summary>
        /// The step record reuses the dog's id, takes Modified from LastModified and Created from
        /// CreatedAt, and holds no step count.
        /// </summary>
        private static StepsBasic CreateEmptySteps(Dog dog) =>
            new StepsBasic
            {
                Id = dog.Id,
                Modified = CreateTimestamps(dog.LastModified),
                Created = CreateTimestamps(dog.CreatedAt),
                StepCount = Maybe<StepCount>.Nothing
            };

        /// <summary>
        /// ToMaybe turns the legacy optional id into a Maybe; the next two options do the same for
        /// the address and membership ids.
        /// </summary>
        private static Action<IMemberConfigurationExpression<Dog, DogBasic, Maybe<Guid>>> ForLegacyToBasicDogProfilePhotoId() =>
            o => o.MapFrom(s => s.ProfilePhotoId.ToMaybe());

        private static Action<IMemberConfigurationExpression<Dog, DogBasic, Maybe<Guid>>> ForLegacyToBasicDogAddressId() =>
            o => o.MapFrom(s => s.AddressId.ToMaybe());

        private static Action<IMemberConfigurationExpression<Dog, DogBasic, Maybe<Guid>>> ForLegacyToBasicDogMembershipId() =>
            o => o.MapFrom(s => s.MembershipId.ToMaybe());

        /// <summary>
        /// Null or empty text gives a null key rather than a key built from empty text.
        /// </summary>
        private static Action<IMemberConfigurationExpression<Monitor, MonitorBasic, ConnectionKey>> ForLegacyMonitorConnectionKeyToBasic() =>
            o => o.MapFrom(s => string.IsNullOrEmpty(s.ConnectionKey) ? null : ConnectionKey.From(s.ConnectionKey));

        /// <summary>
        /// As with the connection key, a missing or empty address maps to null.
        /// </summary>
        private static Action<IMemberConfigurationExpression<Monitor, MonitorBasic, IeeeAddress>> ForLegacyMonitorIeeeAddressToBasic() =>
            o => o.MapFrom(s => string.IsNullOrEmpty(s.IeeeAddress) ? null : new IeeeAddress(s.IeeeAddress));

        // The legacy monitor holds its battery level in millivolts.
        private static Action<IMemberConfigurationExpression<Monitor, MonitorBasic, Maybe<Voltage>>> ForLegacyMonitorBatteryVoltsToBasic() =>
            o => o.MapFrom(s => s.BatteryVoltage.HasValue
                ? Voltage.FromMillivolts(s.BatteryVoltage.Value).ToMaybe()
                : Maybe<Voltage>.Nothing);

        /// <summary>
        /// Lifespans of 15 and 10 become the range 10 to 15 through CreateRange; the height and
        /// weight ranges below are built the same way.
        /// </summary>
        private static Action<IMemberConfigurationExpression<DogBreed, DogBreedBasic, Range<int>>> ForLegacyDogBreedToBasicDogBreedLifespanRange() =>
            o => o.MapFrom(s => CreateRange(s.MinimumLifespanYr, s.MaximumLifespanYr));

        private static Action<IMemberConfigurationExpression<DogBreed, DogBreedBasic, Range<int>>> ForLegacyDogBreedToBasicDogBreedHeightRange() =>
            o => o.MapFrom(s => CreateRange(s.MinimumSizeCm, s.MaximumSizeCm));

        private static Action<IMemberConfigurationExpression<DogBreed, DogBreedBasic, Range<int>>> ForLegacyDogBreedToBasicDogBreedWeightRange() =>
            o => o.MapFrom(s => CreateRange(s.MinimumWeightKg, s.MaximumWeightKg));

        // Legacy breeds may hold the two ends the wrong way round; the range takes the smaller as its minimum.
        private static Range<int> CreateRange(int first, int second) =>
            new Range<int>(Math.Min(first, second), Math.Max(first, second));

        /// <summary>
        /// The breed name is wrapped as given.
        /// </summary>
        private static Action<IMemberConfigurationExpression<DogBreed, DogBreedBasic, NonEmptyString>> ForLegacyDogBreedToBasicDogBreedName() =>
            o => o.MapFrom(s => new NonEmptyString(s.Name));
    }
}
