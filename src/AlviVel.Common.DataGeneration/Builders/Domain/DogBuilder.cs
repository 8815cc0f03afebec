/*
 * Assembles a Dog through a fluent interface: each With method overwrites one private field and
 * returns the same builder, so calls chain in any order and the last call for a field wins. Build
 * hands all twenty stored fields to the Dog constructor in one step and does no checking of its
 * own. Nested parts can come from other builders here: DogSettingsBuilder for WithSettings,
 * MonitorBuilder for WithMonitor once wrapped in a Maybe, and StepsBuilder for WithSteps.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Enums;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using System;


namespace AlviVel.Common.DataGeneration.Builders.Domain
{
    /// <summary>
    /// The builder keeps its state between calls, so an instance reused for several Build calls
    /// carries earlier values into later dogs unless each field is set again.
    /// </summary>
    public class DogBuilder : IBuilder<Dog>
    {
        /// <summary>
        /// A field that is never set keeps its C# default: Guid.Empty for the id, false for the two
        /// bool fields and null for reference types.
        /// </summary>
        private Guid _id;
        private ITraceableTimestamp _created;
        private ITraceableTimestamp _modified;
        private NonEmptyString _name;
        private DogBreed _breed;
        /// <summary>
        /// Optional parts are held as Maybe values; to state that one is absent, pass an empty
        /// Maybe rather than rely on the field's default.
        /// </summary>
        private Maybe<Monitor> _monitor;
        private Gender _gender;
        private Weight _weight;
        private Maybe<IdealWeight> _idealWeight;
        private Maybe<BaselineWeight> _baselineWeight;
        private DateOfBirth _dateOfBirth;
        private bool _isNeutered;
        private Maybe<Guid> _profilePhotoId;
        private Maybe<Guid> _addressId;
        private DogSettings _settings;
        /// <summary>
        /// _lastSettingsChange is kept apart from _settings and the builder does not derive one
        /// from the other, so a test that cares about both must set both.
        /// </summary>
        private UtcTime _lastSettingsChange;
        private Activity _activity;
        private Steps _steps;
        private Maybe<DogMembershipId> _membershipId;
        private bool _isVisibleInPack;

        public DogBuilder WithId(Guid id)
        {
            _id = id;
            return this;
        }

        public DogBuilder WithCreated(ITraceableTimestamp created)
        {
            _created = created;
            return this;
        }

        public DogBuilder WithModified(ITraceableTimestamp modified)
        {
            _modified = modified;
            return this;
        }

        public DogBuilder WithName(NonEmptyString name)
        {
            _name = name;
            return this;
        }

        public DogBuilder WithBreed(DogBreed breed)
        {
            _breed = breed;
            return this;
        }

        public DogBuilder WithMonitor(Maybe<Monitor> monitor)
        {
            _monitor = monitor;
            return this;
        }

        public DogBuilder WithGender(Gender gender)
        {
            _gender = gender;
            return this;
        }

        public DogBuilder WithWeight(Weight weight)
        {
            _weight = weight;
            return this;
        }

        public DogBuilder WithIdealWeight(Maybe<IdealWeight> idealWeight)
        {
            _idealWeight = idealWeight;
            return this;
        }

        public DogBuilder WithBaselineWeight(Maybe<BaselineWeight> baselineWeight)
        {
            _baselineWeight = baselineWeight;
            return this;
        }

        public DogBuilder WithDateOfBirth(DateOfBirth dateOfBirth)
        {
            _dateOfBirth = dateOfBirth;
            return this;
        }

        public DogBuilder WithIsNeutered(bool isNeutered)
        {
            _isNeutered = isNeutered;
            return this;
        }

        public DogBuilder WithProfilePhotoId(Maybe<Guid> profilePhotoId)
        {
            _profilePhotoId = profilePhotoId;
            return this;
        }

        public DogBuilder WithAddressId(Maybe<Guid> addressId)
        {
            _addressId = addressId;
            return this;
        }

        public DogBuilder WithSettings(DogSettings settings)
        {
            _settings = settings;
            return this;
        }

        public DogBuilder WithLastSettingsChange(UtcTime lastSettingsChange)
        {
            _lastSettingsChange = lastSettingsChange;
            return this;
        }

        public DogBuilder WithActivity(Activity activity)
        {
            _activity = activity;
            return this;
        }

        public DogBuilder WithSteps(Steps steps)
        {
            _steps = steps;
            return this;
        }

        public DogBuilder WithMembershipId(Maybe<DogMembershipId> membershipId)
        {
            _membershipId = membershipId;
            return this;
        }

        public DogBuilder WithIsVisibleInPack(bool isVisibleInPack)
        {
            _isVisibleInPack = isVisibleInPack;
            return this;
        }

        /// <summary>
        /// Each call constructs a new Dog from the current field values in the constructor's
        /// positional order. A new field must go in the matching position, because arguments of the
        /// same type, such as the Maybe&lt;Guid&gt; photo and address ids, would compile even if
        /// swapped.
        /// </summary>
        public Dog Build()
            => new Dog(_id, _created, _modified, _name, _breed, _monitor, _gender, _weight, _idealWeight,
                _baselineWeight, _dateOfBirth, _isNeutered, _profilePhotoId, _addressId, _settings, _lastSettingsChange,
                _activity, _steps, _membershipId, _isVisibleInPack);
    }
}
