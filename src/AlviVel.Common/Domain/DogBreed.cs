/*
 * Describes a dog breed as an immutable domain object: its name, daily exercise goal, size and
 * lifespan ranges, default stride length, monitor settings bytes, and the ages in months for adult
 * and senior. MinimumAdultAgeInDays turns the breed's coming-of-age figure from ExerciseGuidelines
 * into days, which Dog uses for adulthood and stride growth. Two breeds are equal when their Ids
 * match, whatever their other values.
 */
using System;
using AlviVel.Common.Algorithms.Exercise;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Support.Ranges;

namespace AlviVel.Common.Domain
{
  public sealed class DogBreed : DomainObject, IEquatable<DogBreed>
  {
    private readonly NonEmptyString name;
    private readonly Range<int> weightRangeInKg;
    private readonly Range<int> heightRangeInCm;
    private readonly Range<int> lifespanRangeInYears;
    /// <summary>
    /// The caller's array is kept and returned as is by MonitorSettings, so changes made through
    /// either reference are seen by both.
    /// </summary>
    private readonly byte[] monitorSettings;

    public DogBreed(
      Guid id,
      ITraceableTimestamp created,
      ITraceableTimestamp modified,
      NonEmptyString name,
      int dailyExerciseGoalInMinutes,
      Range<int> weightRangeInKg,
      Range<int> heightRangeInCm,
      Range<int> lifespanRangeInYears,
      double defaultStrideLengthInMetres,
      byte[] monitorSettings,
      int adultFromAgeInMonths,
      int seniorFromAgeInMonths
    ) : base(id, created, modified)
    {
      if (created == null) throw new ArgumentNullException(nameof(created), "[NullGuard] created is null.");
      if (modified == null) throw new ArgumentNullException(nameof(modified), "[NullGuard] modified is null.");

      // Reference values are null-checked as they are stored. The numeric values, including the
      // ages in months, are stored without range checks.
      this.name = name ?? throw new ArgumentNullException(nameof(name));
      DailyExerciseGoalInMinutes = dailyExerciseGoalInMinutes;
      this.weightRangeInKg = weightRangeInKg ?? throw new ArgumentNullException(nameof(weightRangeInKg));
      this.heightRangeInCm = heightRangeInCm ?? throw new ArgumentNullException(nameof(heightRangeInCm));
      this.lifespanRangeInYears = lifespanRangeInYears ?? throw new ArgumentNullException(nameof(lifespanRangeInYears));
      DefaultStrideLengthInMetres = defaultStrideLengthInMetres;
      this.monitorSettings = monitorSettings ?? throw new ArgumentNullException(nameof(monitorSettings));
      AdultFromAgeInMonths = adultFromAgeInMonths;
      SeniorFromAgeInMonths = seniorFromAgeInMonths;
    }

    public NonEmptyString Name => name ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Support.Naming.NonEmptyString AlviVel.Common.Domain.DogBreed::Name()' is null.");
    public int DailyExerciseGoalInMinutes { get; }
    public Range<int> WeightRangeInKg => weightRangeInKg ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Support.Ranges.Range`1<System.Int32> AlviVel.Common.Domain.DogBreed::WeightRangeInKg()' is null.");
    public Range<int> HeightRangeInCm => heightRangeInCm ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Support.Ranges.Range`1<System.Int32> AlviVel.Common.Domain.DogBreed::HeightRangeInCm()' is null.");
    public Range<int> LifespanRangeInYears => lifespanRangeInYears ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Support.Ranges.Range`1<System.Int32> AlviVel.Common.Domain.DogBreed::LifespanRangeInYears()' is null.");
    public double DefaultStrideLengthInMetres { get; }
    public byte[] MonitorSettings => monitorSettings ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.Byte[] AlviVel.Common.Domain.DogBreed::MonitorSettings()' is null.");
    public int AdultFromAgeInMonths { get; }
    public int SeniorFromAgeInMonths { get; }

    /// <summary>
    /// Evaluated on every read. For example, a coming-of-age figure of 12 gives 12 × 30.4375 =
    /// 365.25 days.
    /// </summary>
    public double MinimumAdultAgeInDays => ExerciseGuidelines.GetComingOfAge(this) * Dog.DaysOfGrowthBeforeBirth;

    public bool Equals(DogBreed other)
    {
      // A null other gives false here, while the object overload below rejects null with
      // ArgumentNullException.
      if (other == null) return false;

      return other.Id.Equals(Id);
    }

    public override bool Equals(object obj)
    {
      if (obj == null) throw new ArgumentNullException(nameof(obj), "[NullGuard] obj is null.");

      // The as-cast gives null for anything that is not a DogBreed, so such objects compare
      // unequal through the typed overload above.
      return Equals(obj as DogBreed);
    }

    public override int GetHashCode()
    {
      // Hashing by Id alone puts equal breeds in the same bucket, matching Equals.
      return Id.GetHashCode();
    }
  }
}
