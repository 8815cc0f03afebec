/*
 * Holds one dog's record as a serialisable object and moves it through .NET ISerializable. The
 * protected constructor reads each value from SerializationInfo under its property name, and
 * GetObjectData writes the same names back before handing on to the base class. Reference-typed
 * properties share one guard: the getter throws InvalidOperationException until the backing field
 * is assigned, and the setter refuses null. A default-constructed instance must therefore have
 * each guarded property assigned before it is read or serialised. Optional values are wrapped in
 * Maybe<T>, whose wrapper must itself be non-null, and AwardedBadges is neither read nor written
 * by the serialisation code.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using AlviVel.Maybe.Serialization;

namespace AlviVel.Common.Basic
{
    [Serializable]
    [TypeQualifierAlias("DogBasic")]
    public class DogBasic : BasicObject
    {
        /// <summary>
        /// Backing fields start null, and the property getters treat null as "not set" rather than
        /// as a valid value.
        /// </summary>
        NonEmptyString name;
        DogBreedBasic breed;
        DateOfBirth dateOfBirth;
        Weight weight;
        Maybe<IdealWeight> idealWeight;
        Maybe<BaselineWeight> baselineWeight;
        Maybe<MonitorBasic> monitor;
        DogSettingsBasic settings;
        UtcTime lastSettingsChange;
        Maybe<Guid> profilePhotoId;
        Maybe<Guid> addressId;
        ActivityBasic activity;
        StepsBasic steps;
        Maybe<Guid> membershipId;

        /// <summary>
        /// Leaves every guarded field null; callers must assign each guarded property before
        /// reading it or calling GetObjectData.
        /// </summary>
        public DogBasic()
        { }

        /// <summary>
        /// Called by the formatter when ISerializable data is read back; the base constructor
        /// restores the inherited state first.
        /// </summary>
        protected DogBasic(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Assignments go through the virtual setters, so the null guards apply here too, and
            // any override in a derived class runs before that class's own constructor body.
            Name = info.GetValue<NonEmptyString>(nameof(Name));
            Breed = info.GetValue<DogBreedBasic>(nameof(Breed));
            DateOfBirth = info.GetValue<DateOfBirth>(nameof(DateOfBirth));
            // Gender, IsVisibleInPack, IsNeutered and MembershipType are plain auto-properties
            // without a guard, so they are read back as stored.
            Gender = info.GetValue<Common.Enums.Gender>(nameof(Gender));
            IsVisibleInPack = info.GetValue<bool>(nameof(IsVisibleInPack));
            Weight = info.GetValue<Weight>(nameof(Weight));
            IdealWeight = info.GetValue<Maybe<IdealWeight>>(nameof(IdealWeight));
            BaselineWeight = info.GetValue<Maybe<BaselineWeight>>(nameof(BaselineWeight));
            IsNeutered = info.GetValue<bool>(nameof(IsNeutered));
            Monitor = info.GetValue<Maybe<MonitorBasic>>(nameof(Monitor));
            Settings = info.GetValue<DogSettingsBasic>(nameof(Settings));
            LastSettingsChange = info.GetValue<UtcTime>(nameof(LastSettingsChange));
            ProfilePhotoId = info.GetValue<Maybe<Guid>>(nameof(ProfilePhotoId));
            AddressId = info.GetValue<Maybe<Guid>>(nameof(AddressId));
            Activity = info.GetValue<ActivityBasic>(nameof(Activity));
            Steps = info.GetValue<StepsBasic>(nameof(Steps));
            MembershipId = info.GetValue<Maybe<Guid>>(nameof(MembershipId));
            MembershipType = info.GetValue<Support.Life.MembershipType>(nameof(MembershipType));
        }

        /// <summary>
        /// Throws from the getter rather than returning null, so an unset name is detected when it
        /// is first read.
        /// </summary>
        public virtual NonEmptyString Name
        {
            get { return name ?? throw new InvalidOperationException($"{nameof(Name)} has not been set."); }
            set
            {
                // Rejecting null keeps the getter's "not set" state reachable only before the
                // first assignment; once set, a Name can never become unset again.
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                name = value;
            }
        }

        public virtual DogBreedBasic Breed
        {
            get { return breed ?? throw new InvalidOperationException($"{nameof(Breed)} has not been set."); }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                breed = value;
            }
        }

        public virtual DateOfBirth DateOfBirth
        {
            get { return dateOfBirth ?? throw new InvalidOperationException($"{nameof(DateOfBirth)} has not been set."); }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                dateOfBirth = value;
            }
        }

        /// <summary>
        /// Has no guard; on a default-constructed object it holds the enum's default until
        /// assigned.
        /// </summary>
        public virtual Common.Enums.Gender Gender { get; set; }

        public virtual bool IsVisibleInPack { get; set; }

        public virtual Weight Weight
        {
            get { return weight ?? throw new InvalidOperationException($"{nameof(Weight)} has not been set."); }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                weight = value;
            }
        }

        /// <summary>
        /// Optional value: absence is carried inside the Maybe, while the Maybe reference itself
        /// follows the same set-before-read rule.
        /// </summary>
        public virtual Maybe<IdealWeight> IdealWeight
        {
            get { return idealWeight ?? throw new InvalidOperationException($"{nameof(IdealWeight)} has not been set."); }
            set
            {
                // The is-null pattern tests the reference directly, so any equality operator
                // defined on Maybe<T> plays no part; only a null reference is refused, and the
                // Maybe's contents are not checked.
                if (value is null)
                    throw new ArgumentNullException(nameof(value));
                idealWeight = value;
            }
        }

        public virtual Maybe<BaselineWeight> BaselineWeight
        {
            get { return baselineWeight ?? throw new InvalidOperationException($"{nameof(BaselineWeight)} has not been set."); }
            set
            {
                if (value is null)
                    throw new ArgumentNullException(nameof(value));
                baselineWeight = value;
            }
        }

        public virtual bool IsNeutered { get; set; }

        public virtual Maybe<MonitorBasic> Monitor
        {
            get { return monitor ?? throw new InvalidOperationException($"{nameof(Monitor)} has not been set."); }
            set
            {
                if (value is null)
                    throw new ArgumentNullException(nameof(value));
                monitor = value;
            }
        }

        /// <summary>
        /// Holds a nested DogSettingsBasic that is serialised with this object under the Settings
        /// key.
        /// </summary>
        public virtual DogSettingsBasic Settings
        {
            get { return settings ?? throw new InvalidOperationException($"{nameof(Settings)} has not been set."); }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                settings = value;
            }
        }

        /// <summary>
        /// Not updated automatically when Settings is assigned; whoever changes Settings must set
        /// this as well.
        /// </summary>
        public virtual UtcTime LastSettingsChange
        {
            get { return lastSettingsChange ?? throw new InvalidOperationException($"{nameof(LastSettingsChange)} has not been set."); }
            set
            {
                if (value is null)
                    throw new ArgumentNullException(nameof(value));
                lastSettingsChange = value;
            }
        }

        /// <summary>
        /// Profile photo and address are referenced by Guid only; no checks on the ids are made
        /// here.
        /// </summary>
        public virtual Maybe<Guid> ProfilePhotoId
        {
            get { return profilePhotoId ?? throw new InvalidOperationException($"{nameof(ProfilePhotoId)} has not been set."); }
            set
            {
                if (value is null)
                    throw new ArgumentNullException(nameof(value));
                profilePhotoId = value;
            }
        }

        public virtual Maybe<Guid> AddressId
        {
            get { return addressId ?? throw new InvalidOperationException($"{nameof(AddressId)} has not been set."); }
            set
            {
                if (value is null)
                    throw new ArgumentNullException(nameof(value));
                addressId = value;
            }
        }

        public virtual ActivityBasic Activity
        {
            get { return activity ?? throw new InvalidOperationException($"{nameof(Activity)} has not been set."); }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                activity = value;
            }
        }

        public virtual StepsBasic Steps
        {
            get { return steps ?? throw new InvalidOperationException($"{nameof(Steps)} has not been set."); }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                steps = value;
            }
        }

        /// <summary>
        /// Same guard as the other Maybe properties; MembershipType below is stored separately and
        /// is not derived from this id.
        /// </summary>
        public virtual Maybe<Guid> MembershipId
        {
            get { return membershipId ?? throw new InvalidOperationException($"{nameof(MembershipId)} has not been set."); }
            set
            {
                if (value is null)
                    throw new ArgumentNullException(nameof(value));
                membershipId = value;
            }
        }

        /// <summary>
        /// Unguarded auto-property, read and written by serialisation under the MembershipType key.
        /// </summary>
        public virtual Support.Life.MembershipType MembershipType { get; set; }

        /// <summary>
        /// Filled from the badge occurrences by AwardedBadgesMutator; not part of the serialised
        /// record.
        /// </summary>
        public virtual Domain.ParameterSeries.BadgeSeries AwardedBadges { get; set; }

        /// <summary>
        /// Sealed, so a subclass cannot replace how these fields are written.
        /// </summary>
        public sealed override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            // Every value is read through its getter, so serialising an object with any guarded
            // property still unset throws InvalidOperationException.
            info.AddValue(nameof(Activity), Activity, typeof(ActivityBasic));
            info.AddValue(nameof(Steps), Steps, typeof(StepsBasic));
            info.AddValue(nameof(MembershipId), MembershipId, typeof(Maybe<Guid>));
            info.AddValue(nameof(MembershipType), MembershipType, typeof(Support.Life.MembershipType));
            // Entries are keyed by name, so writing in a different order from the constructor's
            // reads is harmless; renaming a property, though, changes its key and breaks reading
            // of earlier data.
            info.AddValue(nameof(LastSettingsChange), LastSettingsChange, typeof(UtcTime));
            info.AddValue(nameof(ProfilePhotoId), ProfilePhotoId, typeof(Maybe<Guid>));
            info.AddValue(nameof(AddressId), AddressId, typeof(Maybe<Guid>));
            info.AddValue(nameof(Settings), Settings, typeof(DogSettingsBasic));
            info.AddValue(nameof(Monitor), Monitor, typeof(Maybe<MonitorBasic>));
            info.AddValue(nameof(IsNeutered), IsNeutered, typeof(bool));
            info.AddValue(nameof(BaselineWeight), BaselineWeight, typeof(Maybe<BaselineWeight>));
            info.AddValue(nameof(IdealWeight), IdealWeight, typeof(Maybe<IdealWeight>));
            info.AddValue(nameof(IsVisibleInPack), IsVisibleInPack, typeof(bool));
            info.AddValue(nameof(Weight), Weight, typeof(Weight));
            info.AddValue(nameof(Gender), Gender, typeof(Common.Enums.Gender));
            info.AddValue(nameof(DateOfBirth), DateOfBirth, typeof(DateOfBirth));
            info.AddValue(nameof(Breed), Breed, typeof(DogBreedBasic));
            info.AddValue(nameof(Name), Name, typeof(NonEmptyString));

            // Base state is added to the same SerializationInfo, so base and derived keys must not
            // collide.
            base.GetObjectData(info, context);
        }
    }
}
