/*
 * Describes a dog breed and its reference figures, serialised through ISerializable in the same
 * way as the other Basic types. Name, the three int ranges and the MonitorSettings bytes use the
 * set-before-read guard. That guard throws InvalidOperationException on an unset read and
 * ArgumentNullException on a null assignment. The numeric properties are plain and take any value.
 * The private constructor and GetObjectData use matching property-name keys.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.Basic
{
    [Serializable]
    [TypeQualifierAlias("DogBreedBasic")]
    public class DogBreedBasic : BasicObject
    {
        NonEmptyString name;
        Range<int> weightRangeInKg;
        Range<int> heightRangeInCm;
        Range<int> lifespanRangeInYears;
        /// <summary>
        /// Raw byte payload; its contents are not interpreted anywhere in this class.
        /// </summary>
        byte[] monitorSettings;

        public DogBreedBasic()
        { }

        /// <summary>
        /// Private, yet still reachable: ISerializable deserialisation locates this constructor by
        /// reflection regardless of its access level.
        /// </summary>
        DogBreedBasic(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Name = info.GetValue<NonEmptyString>(nameof(Name));
            // Value-typed properties read back whatever was stored, including zero or negative
            // numbers.
            DailyExerciseGoalInMinutes = info.GetValue<int>(nameof(DailyExerciseGoalInMinutes));
            WeightRangeInKg = info.GetValue<Range<int>>(nameof(WeightRangeInKg));
            HeightRangeInCm = info.GetValue<Range<int>>(nameof(HeightRangeInCm));
            LifespanRangeInYears = info.GetValue<Range<int>>(nameof(LifespanRangeInYears));
            DefaultStrideLengthInMetres = info.GetValue<double>(nameof(DefaultStrideLengthInMetres));
            MonitorSettings = info.GetValue<byte[]>(nameof(MonitorSettings));
            AdultFromAgeInMonths = info.GetValue<int>(nameof(AdultFromAgeInMonths));
            SeniorFromAgeInMonths = info.GetValue<int>(nameof(SeniorFromAgeInMonths));
        }

        public virtual NonEmptyString Name
        {
            get { return name ?? throw new InvalidOperationException($"{nameof(Name)} has not been set."); }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                name = value;
            }
        }

        /// <summary>
        /// Unguarded auto-property; a new instance holds 0 until it is assigned.
        /// </summary>
        public virtual int DailyExerciseGoalInMinutes { get; set; }

        /// <summary>
        /// Only the Range reference is checked for null; its bounds are not validated here.
        /// </summary>
        public virtual Range<int> WeightRangeInKg
        {
            get { return weightRangeInKg ?? throw new InvalidOperationException($"{nameof(WeightRangeInKg)} has not been set."); }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                weightRangeInKg = value;
            }
        }

        public virtual Range<int> HeightRangeInCm
        {
            get { return heightRangeInCm ?? throw new InvalidOperationException($"{nameof(HeightRangeInCm)} has not been set."); }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                heightRangeInCm = value;
            }
        }

        public virtual Range<int> LifespanRangeInYears
        {
            get { return lifespanRangeInYears ?? throw new InvalidOperationException($"{nameof(LifespanRangeInYears)} has not been set."); }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                lifespanRangeInYears = value;
            }
        }

        public virtual double DefaultStrideLengthInMetres { get; set; }

        /// <summary>
        /// The setter stores the caller's array itself and the getter returns that same array, so
        /// later changes to it are visible through this property.
        /// </summary>
        public virtual byte[] MonitorSettings
        {
            get { return monitorSettings ?? throw new InvalidOperationException($"{nameof(MonitorSettings)} has not been set."); }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                monitorSettings = value;
            }
        }

        /// <summary>
        /// Not virtual, unlike the other properties; it accepts any int, and nothing here orders it
        /// against SeniorFromAgeInMonths.
        /// </summary>
        public int AdultFromAgeInMonths
        {
            get;
            set;
        }

        public int SeniorFromAgeInMonths
        {
            get;
            set;
        }

        /// <summary>
        /// Sealed, so derived classes cannot change which keys are written.
        /// </summary>
        public sealed override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            // This overload records the runtime type of each value instead of a declared type, as
            // DogBasic does; reading a guarded getter here throws if that value is unset.
            info.AddValue(nameof(Name), Name);
            info.AddValue(nameof(DailyExerciseGoalInMinutes), DailyExerciseGoalInMinutes);
            info.AddValue(nameof(WeightRangeInKg), WeightRangeInKg);
            info.AddValue(nameof(HeightRangeInCm), HeightRangeInCm);
            info.AddValue(nameof(LifespanRangeInYears), LifespanRangeInYears);
            info.AddValue(nameof(DefaultStrideLengthInMetres), DefaultStrideLengthInMetres);
            info.AddValue(nameof(MonitorSettings), MonitorSettings);
            info.AddValue(nameof(AdultFromAgeInMonths), AdultFromAgeInMonths);
            info.AddValue(nameof(SeniorFromAgeInMonths), SeniorFromAgeInMonths);

            // The base state is written after this class's own values, into the same key space.
            base.GetObjectData(info, context);
        }
    }
}
