/*
 * Models a dog as an immutable domain object: identity and timestamps come from the base, and
 * every other value is fixed at construction. Nothing is changed in place; weight and badge
 * changes go to a TrackingUpdater, which returns an Update<Dog> describing them. Derived values
 * are computed on each call from the breed, date of birth, weight and settings: the activity goal,
 * whether the dog is adult on a date, and the stride length, which grows along a curve from a
 * small value at birth to the adult length.
 */
using System;
using Newtonsoft.Json;
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Domain.ParameterSeries;
using AlviVel.Common.Enums;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Common.UpdateTracking;
using AlviVel.Maybe;

namespace AlviVel.Common.Domain
{
  [TypeQualifierAlias("Dog")]
  public sealed class Dog : DomainObject
  {
    /// <summary>
    /// Used in two places: DogBreed multiplies it by the breed's coming-of-age figure to get
    /// MinimumAdultAgeInDays, and GetStrideLengthOn adds it to that age in the growth curve's
    /// denominator. Changing it therefore shifts both the adult threshold and the curve.
    /// </summary>
    public const double DaysOfGrowthBeforeBirth = 30.4375;

    private readonly NonEmptyString name;
    private readonly DogBreed breed;
    private readonly DateOfBirth dateOfBirth;
    private readonly Weight weight;
    private readonly Maybe<IdealWeight> idealWeight;
    private readonly Maybe<BaselineWeight> baselineWeight;
    private readonly Maybe<Monitor> monitor;
    private readonly DogSettings settings;
    private readonly UtcTime lastSettingsChange;
    private readonly Maybe<Guid> profilePhotoId;
    private readonly Activity activity;
    private readonly Steps steps;
    private readonly Maybe<DogMembershipId> membershipId;
    private readonly Maybe<Guid> addressId;

    public Dog(
      Guid id,
      ITraceableTimestamp created,
      ITraceableTimestamp modified,
      NonEmptyString name,
      DogBreed breed,
      Maybe<Monitor> monitor,
      Gender gender,
      Weight weight,
      Maybe<IdealWeight> idealWeight,
      Maybe<BaselineWeight> baselineWeight,
      DateOfBirth dateOfBirth,
      bool isNeutered,
      Maybe<Guid> profilePhotoId,
      Maybe<Guid> addressId,
      DogSettings settings,
      UtcTime lastSettingsChange,
      Activity activity,
      Steps steps,
      Maybe<DogMembershipId> membershipId,
      bool isVisibleInPack,
      BadgeSeries awardedBadges = null
    ) : base(id, created, modified)
    {
      // The base constructor has already run, so an empty id fails before any of these checks.
      // Maybe parameters must be non-null objects but may be empty.
      if (created == null) throw new ArgumentNullException(nameof(created), "[NullGuard] created is null.");
      if (modified == null) throw new ArgumentNullException(nameof(modified), "[NullGuard] modified is null.");
      if (name == null) throw new ArgumentNullException(nameof(name), "[NullGuard] name is null.");
      if (breed == null) throw new ArgumentNullException(nameof(breed), "[NullGuard] breed is null.");
      if (monitor == null) throw new ArgumentNullException(nameof(monitor), "[NullGuard] monitor is null.");
      if (weight == null) throw new ArgumentNullException(nameof(weight), "[NullGuard] weight is null.");
      if (idealWeight == null) throw new ArgumentNullException(nameof(idealWeight), "[NullGuard] idealWeight is null.");
      if (baselineWeight == null) throw new ArgumentNullException(nameof(baselineWeight), "[NullGuard] baselineWeight is null.");
      if (dateOfBirth == null) throw new ArgumentNullException(nameof(dateOfBirth), "[NullGuard] dateOfBirth is null.");
      if (profilePhotoId == null) throw new ArgumentNullException(nameof(profilePhotoId), "[NullGuard] profilePhotoId is null.");
      if (addressId == null) throw new ArgumentNullException(nameof(addressId), "[NullGuard] addressId is null.");
      if (settings == null) throw new ArgumentNullException(nameof(settings), "[NullGuard] settings is null.");
      if (lastSettingsChange == null) throw new ArgumentNullException(nameof(lastSettingsChange), "[NullGuard] lastSettingsChange is null.");
      if (activity == null) throw new ArgumentNullException(nameof(activity), "[NullGuard] activity is null.");
      if (steps == null) throw new ArgumentNullException(nameof(steps), "[NullGuard] steps is null.");
      if (membershipId == null) throw new ArgumentNullException(nameof(membershipId), "[NullGuard] membershipId is null.");

      // The two bool flags are stored as given; only the reference values were checked above.
      this.name = name;
      this.breed = breed;
      this.monitor = monitor;
      Gender = gender;
      this.weight = weight;
      this.idealWeight = idealWeight;
      this.baselineWeight = baselineWeight;
      this.dateOfBirth = dateOfBirth;
      IsNeutered = isNeutered;
      this.settings = settings;
      this.profilePhotoId = profilePhotoId;
      this.addressId = addressId;
      this.lastSettingsChange = lastSettingsChange;
      this.activity = activity;
      this.steps = steps;
      this.membershipId = membershipId;
      IsVisibleInPack = isVisibleInPack;
      // Replacing null here means the selector in AwardBadge never reaches a null series.
      AwardedBadges = awardedBadges ?? new BadgeSeries();
    }

    /// <summary>
    /// These getters throw only if their field is null, which the constructor checks rule out for
    /// every field they guard.
    /// </summary>
    public NonEmptyString Name => name ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Support.Naming.NonEmptyString AlviVel.Common.Domain.Dog::Name()' is null.");
    public DogBreed Breed => breed ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Domain.DogBreed AlviVel.Common.Domain.Dog::Breed()' is null.");
    public DateOfBirth DateOfBirth => dateOfBirth ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Support.DateOfBirth AlviVel.Common.Domain.Dog::DateOfBirth()' is null.");
    public Gender Gender { get; }
    public Weight Weight => weight ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.UnitOfMeasure.Weight AlviVel.Common.Domain.Dog::Weight()' is null.");
    public Maybe<IdealWeight> IdealWeight => idealWeight ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Maybe.Maybe`1<AlviVel.Common.Support.IdealWeight> AlviVel.Common.Domain.Dog::IdealWeight()' is null.");
    public Maybe<BaselineWeight> BaselineWeight => baselineWeight ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Maybe.Maybe`1<AlviVel.Common.Support.BaselineWeight> AlviVel.Common.Domain.Dog::BaselineWeight()' is null.");
    public bool IsNeutered { get; }

    /// <summary>
    /// Because the flag is false, code that uses this property still builds and only raises a
    /// warning; the value is still stored and returned.
    /// </summary>
    [Obsolete("Monitor is deprecated, please call LegacyApi Monitor Endpoint instead. In the app this is done via the IMonitorService", false)]
    public Maybe<Monitor> Monitor => monitor ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Maybe.Maybe`1<AlviVel.Common.Domain.Monitor> AlviVel.Common.Domain.Dog::Monitor()' is null.");

    public DogSettings Settings => settings ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Domain.DogSettings AlviVel.Common.Domain.Dog::Settings()' is null.");
    public UtcTime LastSettingsChange => lastSettingsChange ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Time.UtcTime AlviVel.Common.Domain.Dog::LastSettingsChange()' is null.");
    public Maybe<Guid> ProfilePhotoId => profilePhotoId ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Maybe.Maybe`1<System.Guid> AlviVel.Common.Domain.Dog::ProfilePhotoId()' is null.");
    public Activity Activity => activity ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Domain.Activity AlviVel.Common.Domain.Dog::Activity()' is null.");
    public Steps Steps => steps ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Domain.Steps AlviVel.Common.Domain.Dog::Steps()' is null.");
    public Maybe<DogMembershipId> MembershipId => membershipId ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Maybe.Maybe`1<AlviVel.Common.Domain.Life.DogMembershipId> AlviVel.Common.Domain.Dog::MembershipId()' is null.");

    public Maybe<Guid> AddressId => addressId ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Maybe.Maybe`1<System.Guid> AlviVel.Common.Domain.Dog::AddressId()' is null.");
    public bool IsVisibleInPack { get; }

    /// <summary>
    /// Filled from the badge occurrences like DogBasic.AwardedBadges; empty when none were given.
    /// </summary>
    [JsonIgnore]
    public BadgeSeries AwardedBadges { get; }

    /// <summary>
    /// Adds the badge to AwardedBadges as a tracked update, at the tracking updater's current time.
    /// </summary>
    public Update<Dog> AwardBadge(Badge badge, TrackingUpdater trackingUpdater)
    {
      // Uses the three-type-argument overload, which takes a single Badge for the BadgeSeries the
      // selector names, rather than a whole replacement value as UpdateCurrentWeight does.
      return trackingUpdater.Update<Dog, Badge, BadgeSeries>(this, dog => dog.AwardedBadges, badge);
    }

    /// <summary>
    /// Ignored by JSON and built anew on every read from the current Breed, DateOfBirth, Weight and
    /// Settings, so it is never stored and always follows those four values.
    /// </summary>
    [JsonIgnore]
    public ActivityGoal ActivityGoal => new ActivityGoal(Breed, DateOfBirth, Weight, Settings) ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Support.ActivityGoal AlviVel.Common.Domain.Dog::ActivityGoal()' is null.");

    public Update<Dog> UpdateCurrentWeight(Weight updatedWeight, TrackingUpdater trackingUpdater)
    {
      if (updatedWeight == null) throw new ArgumentNullException(nameof(updatedWeight), "[NullGuard] updatedWeight is null.");
      if (trackingUpdater == null) throw new ArgumentNullException(nameof(trackingUpdater), "[NullGuard] trackingUpdater is null.");

      // Nothing on this instance changes, since every field is readonly; the new weight travels in
      // the Update the updater builds, which the caller receives.
      return trackingUpdater.Update(this, dog => dog.Weight, updatedWeight) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.UpdateTracking.Update`1<AlviVel.Common.Domain.Dog> AlviVel.Common.Domain.Dog::UpdateCurrentWeight(AlviVel.Common.UnitOfMeasure.Weight,AlviVel.Common.UpdateTracking.TrackingUpdater)' is null.");
    }

    public bool IsAdultOn(Date date)
    {
      if (date == null) throw new ArgumentNullException(nameof(date), "[NullGuard] date is null.");

      // Adulthood starts on the day the age reaches the breed threshold. For example, with a
      // threshold of 365.25 days, an age of 365 is not adult and an age of 366 is.
      return DateOfBirth.AgeInDaysOn(date) >= Breed.MinimumAdultAgeInDays;
    }

    /// <summary>
    /// Stride length in metres on the given date: the adult length (the settings override when
    /// above 0, otherwise the breed default) once adult, 0 before birth, and in between the adult
    /// length scaled by 1 - x², x being the share of growth still to come.
    /// </summary>
    public double GetStrideLengthOn(Date date)
    {
      if (date == null) throw new ArgumentNullException(nameof(date), "[NullGuard] date is null.");

      // Computed before the adult check because both the adult branch and the growth curve scale
      // from this same length.
      var adultStrideLength = Settings.OverriddenStrideLengthInMetres.HasValue && Settings.OverriddenStrideLengthInMetres.Value > 0
        ? Settings.OverriddenStrideLengthInMetres.Value
        : Breed.DefaultStrideLengthInMetres;

      // The adult check comes first, so an adult dog always gets the full length. The birth check
      // then keeps the curve below from being used for dates before birth.
      if (IsAdultOn(date)) return adultStrideLength;
      if (date < DateOfBirth.Date) return 0.0;

      // x falls from threshold / (threshold + 30.4375) at birth to 0 at adulthood. With a
      // threshold of 365.25 days, an age of 100 days and an adult length of 0.5 m: x = 265.25 /
      // 395.6875 ≈ 0.670, x² ≈ 0.449, and the result is ≈ 0.5 × 0.551 ≈ 0.275 m. At birth x ≈
      // 0.923, so the result is about 15% of the adult length.
      var x = (Breed.MinimumAdultAgeInDays - DateOfBirth.AgeInDaysOn(date)) / (Breed.MinimumAdultAgeInDays + DaysOfGrowthBeforeBirth);
      return adultStrideLength * (1 - (x * x));
    }
  }
}
