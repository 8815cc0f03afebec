/*
 * Builds a StepsBasic whose only payload is an optional StepCount, alongside the id and the
 * created and modified timestamps. Each With method stores one value and returns the builder, and
 * Build creates a new object from the stored values on every call. If the count is never set,
 * Build passes on the field's default.
 */
using AlviVel.Common.Basic;
using AlviVel.Common.DataGeneration.Builders;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Support;
using AlviVel.Maybe;
using System;

namespace AlviVel.Common.DataGeneration.Builders.Basic
{
    using BasicType = StepsBasic;
    
	public class StepsBasicBuilder : IBuilder<BasicType>
	{
		private Maybe<StepCount> _stepCount;
		private Guid _id;
		private ITraceableTimestamp _created;
		private ITraceableTimestamp _modified;

		public StepsBasicBuilder WithStepCount(Maybe<StepCount> stepCount)
		{
			_stepCount = stepCount;
			return this;
		}

		public StepsBasicBuilder WithId(Guid id)
		{
			_id = id;
			return this;
		}
		
		public StepsBasicBuilder WithCreated(ITraceableTimestamp created)
		{
			_created = created;
			return this;
		}
		
		public StepsBasicBuilder WithModified(ITraceableTimestamp modified)
		{
			_modified = modified;
			return this;
		}

		public BasicType Build()
		{
			return new BasicType
			{
				StepCount = _stepCount,
				Id = _id,
				Created = _created,
				Modified = _modified,
			};
		}
	}
}
