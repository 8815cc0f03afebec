/*
 * Builds a DogSettingsBasic from a time zone name, a weight unit, and two optional values for
 * stride length and activity goal. Each With method stores its argument and returns the builder,
 * and Build copies the seven fields into a new object.
 */
using AlviVel.Common.Basic;
using AlviVel.Common.DataGeneration.Builders;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using System;

namespace AlviVel.Common.DataGeneration.Builders.Basic
{
    using BasicType = DogSettingsBasic;
    
	public class DogSettingsBasicBuilder : IBuilder<BasicType>
	{
		private TimeZoneName _timeZoneName;
		/// <summary>
		/// Both overridden values are Maybe, so each can be left empty or hold a value such as 0.5
		/// metres or 60 minutes, which is carried through as given.
		/// </summary>
		private Maybe<double> _overriddenStrideLengthInMetres;
		private Maybe<int> _overriddenActivityGoalInMinutes;
		private WeightUnit _weightUnit;
		private Guid _id;
		private ITraceableTimestamp _created;
		private ITraceableTimestamp _modified;

		public DogSettingsBasicBuilder WithTimeZoneName(TimeZoneName timeZoneName)
		{
			_timeZoneName = timeZoneName;
			return this;
		}

		public DogSettingsBasicBuilder WithOverriddenStrideLengthInMetres(Maybe<double> overriddenStrideLengthInMetres)
		{
			_overriddenStrideLengthInMetres = overriddenStrideLengthInMetres;
			return this;
		}

		public DogSettingsBasicBuilder WithOverriddenActivityGoalInMinutes(Maybe<int> overriddenActivityGoalInMinutes)
		{
			_overriddenActivityGoalInMinutes = overriddenActivityGoalInMinutes;
			return this;
		}

		/// <summary>
		/// The unit is passed through unchanged; this builder converts no weight.
		/// </summary>
		public DogSettingsBasicBuilder WithWeightUnit(WeightUnit weightUnit)
		{
			_weightUnit = weightUnit;
			return this;
		}

		public DogSettingsBasicBuilder WithId(Guid id)
		{
			_id = id;
			return this;
		}
		
		public DogSettingsBasicBuilder WithCreated(ITraceableTimestamp created)
		{
			_created = created;
			return this;
		}
		
		public DogSettingsBasicBuilder WithModified(ITraceableTimestamp modified)
		{
			_modified = modified;
			return this;
		}

		public BasicType Build()
		{
			return new BasicType
			{
				TimeZoneName = _timeZoneName,
				OverriddenStrideLengthInMetres = _overriddenStrideLengthInMetres,
				OverriddenActivityGoalInMinutes = _overriddenActivityGoalInMinutes,
				WeightUnit = _weightUnit,
				Id = _id,
				Created = _created,
				Modified = _modified,
			};
		}
	}
}
