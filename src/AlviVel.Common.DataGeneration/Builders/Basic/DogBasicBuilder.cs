/*
 * Builds a DogBasic, the largest of these records, from twenty-one separately set fields. Each
 * With method overwrites one field and returns the builder, and Build gathers the fields into a
 * new DogBasic in a single object initializer. Related records enter in two ways. Breed, settings,
 * activity and steps come in as whole objects, for example ones made by DogBreedBasicBuilder or
 * StepsBasicBuilder, and the monitor comes in as an optional whole object. Profile photo, address
 * and membership come in only as optional Guids. Build checks nothing, so consistency across
 * fields is left to the caller.
 */
using AlviVel.Common.Basic;
using AlviVel.Common.DataGeneration.Builders;
using AlviVel.Common.Enums;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Life;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using System;

namespace AlviVel.Common.DataGeneration.Builders.Basic
{
    using BasicType = DogBasic;
    
	public class DogBasicBuilder : IBuilder<BasicType>
	{
		private NonEmptyString _name;
		private DogBreedBasic _breed;
		private DateOfBirth _dateOfBirth;
		private Gender _gender;
		private bool _isVisibleInPack;
		/// <summary>
		/// Weight is a plain value while ideal and baseline weight are Maybe, so a dog can be built
		/// with a current weight and neither reference weight.
		/// </summary>
		private Weight _weight;
		private Maybe<IdealWeight> _idealWeight;
		private Maybe<BaselineWeight> _baselineWeight;
		private bool _isNeutered;
		private Maybe<MonitorBasic> _monitor;
		private DogSettingsBasic _settings;
		/// <summary>
		/// Kept as its own UtcTime, apart from the Modified timestamp; Build copies each one
		/// independently, so the two need not agree.
		/// </summary>
		private UtcTime _lastSettingsChange;
		private Maybe<Guid> _profilePhotoId;
		private Maybe<Guid> _addressId;
		private ActivityBasic _activity;
		private StepsBasic _steps;
		/// <summary>
		/// MembershipId and MembershipType are set by separate calls, and Build does not compare
		/// them, so either can be set without the other.
		/// </summary>
		private Maybe<Guid> _membershipId;
		private MembershipType _membershipType;
		private Guid _id;
		private ITraceableTimestamp _created;
		private ITraceableTimestamp _modified;

		public DogBasicBuilder WithName(NonEmptyString name)
		{
			_name = name;
			return this;
		}

		public DogBasicBuilder WithBreed(DogBreedBasic breed)
		{
			_breed = breed;
			return this;
		}

		public DogBasicBuilder WithDateOfBirth(DateOfBirth dateOfBirth)
		{
			_dateOfBirth = dateOfBirth;
			return this;
		}

		public DogBasicBuilder WithGender(Gender gender)
		{
			_gender = gender;
			return this;
		}

		public DogBasicBuilder WithIsVisibleInPack(bool isVisibleInPack)
		{
			_isVisibleInPack = isVisibleInPack;
			return this;
		}

		public DogBasicBuilder WithWeight(Weight weight)
		{
			_weight = weight;
			return this;
		}

		public DogBasicBuilder WithIdealWeight(Maybe<IdealWeight> idealWeight)
		{
			_idealWeight = idealWeight;
			return this;
		}

		public DogBasicBuilder WithBaselineWeight(Maybe<BaselineWeight> baselineWeight)
		{
			_baselineWeight = baselineWeight;
			return this;
		}

		public DogBasicBuilder WithIsNeutered(bool isNeutered)
		{
			_isNeutered = isNeutered;
			return this;
		}

		public DogBasicBuilder WithMonitor(Maybe<MonitorBasic> monitor)
		{
			_monitor = monitor;
			return this;
		}

		public DogBasicBuilder WithSettings(DogSettingsBasic settings)
		{
			_settings = settings;
			return this;
		}

		public DogBasicBuilder WithLastSettingsChange(UtcTime lastSettingsChange)
		{
			_lastSettingsChange = lastSettingsChange;
			return this;
		}

		public DogBasicBuilder WithProfilePhotoId(Maybe<Guid> profilePhotoId)
		{
			_profilePhotoId = profilePhotoId;
			return this;
		}

		public DogBasicBuilder WithAddressId(Maybe<Guid> addressId)
		{
			_addressId = addressId;
			return this;
		}

		public DogBasicBuilder WithActivity(ActivityBasic activity)
		{
			_activity = activity;
			return this;
		}

		public DogBasicBuilder WithSteps(StepsBasic steps)
		{
			_steps = steps;
			return this;
		}

		public DogBasicBuilder WithMembershipId(Maybe<Guid> membershipId)
		{
			_membershipId = membershipId;
			return this;
		}

		public DogBasicBuilder WithMembershipType(MembershipType membershipType)
		{
			_membershipType = membershipType;
			return this;
		}

		public DogBasicBuilder WithId(Guid id)
		{
			_id = id;
			return this;
		}
		
		public DogBasicBuilder WithCreated(ITraceableTimestamp created)
		{
			_created = created;
			return this;
		}
		
		public DogBasicBuilder WithModified(ITraceableTimestamp modified)
		{
			_modified = modified;
			return this;
		}

		/// <summary>
		/// Nested values such as the breed, settings and activity are assigned exactly as stored;
		/// the builder neither rebuilds nor validates them.
		/// </summary>
		public BasicType Build()
		{
			return new BasicType
			{
				Name = _name,
				Breed = _breed,
				DateOfBirth = _dateOfBirth,
				Gender = _gender,
				IsVisibleInPack = _isVisibleInPack,
				Weight = _weight,
				IdealWeight = _idealWeight,
				BaselineWeight = _baselineWeight,
				IsNeutered = _isNeutered,
				Monitor = _monitor,
				Settings = _settings,
				LastSettingsChange = _lastSettingsChange,
				ProfilePhotoId = _profilePhotoId,
				AddressId = _addressId,
				Activity = _activity,
				Steps = _steps,
				MembershipId = _membershipId,
				MembershipType = _membershipType,
				Id = _id,
				Created = _created,
				Modified = _modified,
			};
		}
	}
}
