/*
 * Builds a legacy Dog DTO covering sex, neutering, birth date, weight and weight-history values,
 * stride and goal overrides, time zone, monitor, breed, membership, and links to a photo and an
 * address. Like UserBuilder, it fills properties through an object initializer. It does not
 * implement IBuilder, so it cannot be used where an IBuilder<Dog> is expected. Each With method
 * overwrites one field and returns the builder. Build creates the Dog and then sets CreatedAt,
 * LastModified and Id in separate statements after the initializer. Fields that are never set
 * arrive at their defaults, and the three nullable Guid fields stay null.
 */
using System;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Legacy.Enums;
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Builders.Legacy
{
    public class LegacyDogBuilder
    {
        private bool _IsFemale;
        private UtcTime _LastSyncTime;
        /// <summary>
        /// Stays 0.0 unless WithOverriddenStrideLengthM is called, and 0.0 is then what Dog
        /// receives.
        /// </summary>
        private double _OverriddenStrideLengthM;
        /// <summary>
        /// The three Guid? fields start as null, but their With methods take a non-nullable Guid.
        /// Once a field is set through this builder, it cannot be reset to null.
        /// </summary>
        private Guid? _ProfilePhotoId;
        private Guid? _AddressId;
        /// <summary>
        /// Defaults to 0 when WithOverridenGoal is not called, and that 0 is passed to Dog as the
        /// goal.
        /// </summary>
        private int _OverridenGoal;
        private bool _Neutered;
        private bool _BirthDateGuess;
        /// <summary>
        /// _BirthDateGuess is a separate flag; setting a birth date does not change it, and it does
        /// not change the date.
        /// </summary>
        private Date _BirthDate;
        private WeightUnit _WeightUnit;
        /// <summary>
        /// The number reaches Dog unchanged whatever _WeightUnit holds; no conversion to kilograms
        /// happens here.
        /// </summary>
        private double _Weight;
        private string _IanaTimeZoneName;
        private Monitor _Monitor;
        private DogBreed _Breed;
        private string _Name;
        private UtcTime _LastSettingsChange;
        private Guid _Id;
        private UtcTime _CreatedAt;
        private UtcTime _LastModified;
        /// <summary>
        /// The ideal and baseline weights each have a matching set-at date with its own setter.
        /// Setting a weight does not fill its date, which stays at the default Date until it is set
        /// explicitly.
        /// </summary>
        private double _idealWeightKg;
        private Date _idealWeightSetAtDate;
        private double _initialWeightKg;
        private double _baselineWeightKg;
        private Date _baselineWeightSetAtDate;
        /// <summary>
        /// Stored and passed as given; the builder does not derive it from the baseline or ideal
        /// weight.
        /// </summary>
        private double _proportionalWeeklyChange;
        private Guid? _membershipId;

        public LegacyDogBuilder WithIsFemale(bool isFemale)
        {
            _IsFemale = isFemale;
            return this;
        }

        public LegacyDogBuilder WithLastSyncTime(UtcTime lastSyncTime)
        {
            _LastSyncTime = lastSyncTime;
            return this;
        }

        public LegacyDogBuilder WithOverriddenStrideLengthM(double overriddenStrideLength)
        {
            _OverriddenStrideLengthM = overriddenStrideLength;
            return this;
        }

        public LegacyDogBuilder WithProfilePhotoId(Guid profilePhotoId)
        {
            _ProfilePhotoId = profilePhotoId;
            return this;
        }

        public LegacyDogBuilder WithAddressId(Guid addressId)
        {
            _AddressId = addressId;
            return this;
        }

        public LegacyDogBuilder WithOverridenGoal(int overridenGoal)
        {
            _OverridenGoal = overridenGoal;
            return this;
        }

        public LegacyDogBuilder WithNeutered(bool neutered)
        {
            _Neutered = neutered;
            return this;
        }

        public LegacyDogBuilder WithBirthDateGuess(bool birthDateGuess)
        {
            _BirthDateGuess = birthDateGuess;
            return this;
        }

        public LegacyDogBuilder WithBirthDate(Date birthDate)
        {
            _BirthDate = birthDate;
            return this;
        }

        public LegacyDogBuilder WithWeightUnit(WeightUnit weightUnit)
        {
            _WeightUnit = weightUnit;
            return this;
        }

        public LegacyDogBuilder WithWeight(double weight)
        {
            _Weight = weight;
            return this;
        }

        public LegacyDogBuilder WithIanaTimeZoneName(string ianaTimeZoneName)
        {
            _IanaTimeZoneName = ianaTimeZoneName;
            return this;
        }

        public LegacyDogBuilder WithMonitor(Monitor monitor)
        {
            _Monitor = monitor;
            return this;
        }

        public LegacyDogBuilder WithBreed(DogBreed breed)
        {
            _Breed = breed;
            return this;
        }

        public LegacyDogBuilder WithName(string name)
        {
            _Name = name;
            return this;
        }

        public LegacyDogBuilder WithLastSettingsChange(UtcTime lastSettingsChange)
        {
            _LastSettingsChange = lastSettingsChange;
            return this;
        }

        public LegacyDogBuilder WithId(Guid id)
        {
            _Id = id;
            return this;
        }

        public LegacyDogBuilder WithCreatedAt(UtcTime createdAt)
        {
            _CreatedAt = createdAt;
            return this;
        }

        public LegacyDogBuilder WithLastModified(UtcTime lastModified)
        {
            _LastModified = lastModified;
            return this;
        }

        /// <summary>
        /// Stores into _membershipId, not _Id, even though the parameter is also called id.
        /// </summary>
        public LegacyDogBuilder WithMembershipId(Guid id)
        {
            _membershipId = id;
            return this;
        }

        public LegacyDogBuilder WithIdealWeightKg(double idealWeightKg)
        {
            _idealWeightKg = idealWeightKg;
            return this;
        }

        public LegacyDogBuilder WithBaselineWeightKg(double baselineWeightKg)
        {
            _baselineWeightKg = baselineWeightKg;
            return this;
        }

        public LegacyDogBuilder WithInitialWeightKg(double initialWeightKg)
        {
            _initialWeightKg = initialWeightKg;
            return this;
        }

        public LegacyDogBuilder WithIdealWeightSetAtDate(Date idealWeightSetAtDate)
        {
            _idealWeightSetAtDate = idealWeightSetAtDate;
            return this;
        }

        public LegacyDogBuilder WithBaselineWeightSetAtDate(Date baselineWeightSetAtDate)
        {
            _baselineWeightSetAtDate = baselineWeightSetAtDate;
            return this;
        }

        public LegacyDogBuilder WithProportionalWeeklyChange(double proportionalWeeklyChange)
        {
            _proportionalWeeklyChange = proportionalWeeklyChange;
            return this;
        }

        /// <summary>
        /// Each call returns a fresh Dog built from the current fields; calling it with no With
        /// calls at all still succeeds and yields defaults throughout.
        /// </summary>
        public Dog Build()
        {
            var dog = new Dog
            {
                IsFemale = _IsFemale,
                LastSyncTime = _LastSyncTime,
                OverriddenStrideLengthM = _OverriddenStrideLengthM,
                ProfilePhotoId = _ProfilePhotoId,
                AddressId = _AddressId,
                Neutered = _Neutered,
                BirthDateGuess = _BirthDateGuess,
                BirthDate = _BirthDate,
                WeightUnit = _WeightUnit,
                Weight = _Weight,
                IdealWeightKg = _idealWeightKg,
                IdealWeightSetAtDate = _idealWeightSetAtDate,
                BaselineWeightKg = _baselineWeightKg,
                BaselineWeightSetAtDate = _baselineWeightSetAtDate,
                InitialWeightKg = _initialWeightKg,
                ProportionalWeeklyChange = _proportionalWeeklyChange,
                IanaTimeZoneName = _IanaTimeZoneName,
                Monitor = _Monitor,
                Breed = _Breed,
                Name = _Name,
                LastSettingsChange = _LastSettingsChange,
                MembershipId = _membershipId,
                OverridenGoal = _OverridenGoal,
            };

            // These three are assigned after the initializer has run, so they overwrite whatever
            // values Dog's own construction gave those properties.
            dog.CreatedAt = _CreatedAt;
            dog.LastModified = _LastModified;
            dog.Id = _Id;
            return dog;
        }
    }
}
