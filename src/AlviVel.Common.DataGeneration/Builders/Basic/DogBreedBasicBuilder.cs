/*
 * Builds a DogBreedBasic from chained With calls, each storing one field and returning the
 * builder, and Build copies them all into a new object. The breed carries integer ranges for
 * weight, height and lifespan, a daily exercise goal in minutes, and a default stride length. It
 * also holds a raw byte array of monitor settings and two age thresholds in months.
 */
using AlviVel.Common.Basic;
using AlviVel.Common.DataGeneration.Builders;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Support.Ranges;
using Range = AlviVel.Common.Support.Ranges.Range<int>;
using System;

namespace AlviVel.Common.DataGeneration.Builders.Basic
{
    using BasicType = DogBreedBasic;
    
	public class DogBreedBasicBuilder : IBuilder<BasicType>
	{
		private NonEmptyString _name;
		private int _dailyExerciseGoalInMinutes;
		/// <summary>
		/// The three ranges are Range&lt;int&gt; from AlviVel.Common.Support.Ranges, aliased as
		/// Range to avoid clashing with System.Range.
		/// </summary>
		private Range _weightRangeInKg;
		private Range _heightRangeInCm;
		private Range _lifespanRangeInYears;
		/// <summary>
		/// A double in metres, so a stride of 45 cm is passed as 0.45.
		/// </summary>
		private double _defaultStrideLengthInMetres;
		/// <summary>
		/// The builder keeps the caller's array reference rather than a copy, and Build passes that
		/// same reference on.
		/// </summary>
		private byte[] _monitorSettings;
		/// <summary>
		/// Both thresholds are plain ints with no ordering check, so the data could set adult at 12
		/// and senior at 84 months, or the reverse.
		/// </summary>
		private int _adultFromAgeInMonths;
		private int _seniorFromAgeInMonths;
		private Guid _id;
		private ITraceableTimestamp _created;
		private ITraceableTimestamp _modified;

		public DogBreedBasicBuilder WithName(NonEmptyString name)
		{
			_name = name;
			return this;
		}

		public DogBreedBasicBuilder WithDailyExerciseGoalInMinutes(int dailyExerciseGoalInMinutes)
		{
			_dailyExerciseGoalInMinutes = dailyExerciseGoalInMinutes;
			return this;
		}

		public DogBreedBasicBuilder WithWeightRangeInKg(Range weightRangeInKg)
		{
			_weightRangeInKg = weightRangeInKg;
			return this;
		}

		public DogBreedBasicBuilder WithHeightRangeInCm(Range heightRangeInCm)
		{
			_heightRangeInCm = heightRangeInCm;
			return this;
		}

		public DogBreedBasicBuilder WithLifespanRangeInYears(Range lifespanRangeInYears)
		{
			_lifespanRangeInYears = lifespanRangeInYears;
			return this;
		}

		public DogBreedBasicBuilder WithDefaultStrideLengthInMetres(double defaultStrideLengthInMetres)
		{
			_defaultStrideLengthInMetres = defaultStrideLengthInMetres;
			return this;
		}

		public DogBreedBasicBuilder WithMonitorSettings(byte[] monitorSettings)
		{
			_monitorSettings = monitorSettings;
			return this;
		}

		public DogBreedBasicBuilder WithAdultFromAgeInMonths(int adultFromAgeInMonths)
		{
			_adultFromAgeInMonths = adultFromAgeInMonths;
			return this;
		}

		public DogBreedBasicBuilder WithSeniorFromAgeInMonths(int seniorFromAgeInMonths)
		{
			_seniorFromAgeInMonths = seniorFromAgeInMonths;
			return this;
		}

		public DogBreedBasicBuilder WithId(Guid id)
		{
			_id = id;
			return this;
		}
		
		public DogBreedBasicBuilder WithCreated(ITraceableTimestamp created)
		{
			_created = created;
			return this;
		}
		
		public DogBreedBasicBuilder WithModified(ITraceableTimestamp modified)
		{
			_modified = modified;
			return this;
		}

		/// <summary>
		/// Build assigns every field as stored, makes no check between fields, and returns a new
		/// object on each call.
		/// </summary>
		public BasicType Build()
		{
			return new BasicType
			{
				Name = _name,
				DailyExerciseGoalInMinutes = _dailyExerciseGoalInMinutes,
				WeightRangeInKg = _weightRangeInKg,
				HeightRangeInCm = _heightRangeInCm,
				LifespanRangeInYears = _lifespanRangeInYears,
				DefaultStrideLengthInMetres = _defaultStrideLengthInMetres,
				MonitorSettings = _monitorSettings,
				AdultFromAgeInMonths = _adultFromAgeInMonths,
				SeniorFromAgeInMonths = _seniorFromAgeInMonths,
				Id = _id,
				Created = _created,
				Modified = _modified,
			};
		}
	}
}
