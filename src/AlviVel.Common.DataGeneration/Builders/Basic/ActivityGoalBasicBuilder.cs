/*
 * Builds an ActivityGoalBasic from chained With calls, each storing one value and returning the
 * builder. Build creates a new object from whatever is stored at that moment, so one builder can
 * yield several objects, and a With call made between two Build calls affects only the later
 * object. Unset fields keep their defaults, so _overridden is 0 unless WithOverridden is called.
 */
using AlviVel.Common.Basic;
using AlviVel.Common.DataGeneration.Builders;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Support;
using System;

namespace AlviVel.Common.DataGeneration.Builders.Basic
{
    using BasicType = ActivityGoalBasic;
    
	public class ActivityGoalBasicBuilder : IBuilder<BasicType>
	{
		private int _overridden;
		private Guid _id;
		private ITraceableTimestamp _created;
		private ITraceableTimestamp _modified;

		public ActivityGoalBasicBuilder WithOverridden(int overridden)
		{
			_overridden = overridden;
			return this;
		}

		public ActivityGoalBasicBuilder WithId(Guid id)
		{
			_id = id;
			return this;
		}
		
		public ActivityGoalBasicBuilder WithCreated(ITraceableTimestamp created)
		{
			_created = created;
			return this;
		}
		
		public ActivityGoalBasicBuilder WithModified(ITraceableTimestamp modified)
		{
			_modified = modified;
			return this;
		}

		public BasicType Build()
		{
			return new BasicType
			{
				Overridden = _overridden,
				Id = _id,
				Created = _created,
				Modified = _modified,
			};
		}
	}
}
