/*
 * Assembles an ActivityBasic from values supplied one at a time. Each With method writes a single
 * private field and returns this same builder, so calls chain in any order, and a later call for
 * the same field replaces the earlier value. Build copies all four fields into a fresh object, and
 * any field never set arrives there with its type's default.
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
    using BasicType = ActivityBasic;
    
	public class ActivityBasicBuilder : IBuilder<BasicType>
	{
		private Maybe<ActivityBlock> _activityBlock;
		private Guid _id;
		private ITraceableTimestamp _created;
		private ITraceableTimestamp _modified;

		public ActivityBasicBuilder WithActivityBlock(Maybe<ActivityBlock> activityBlock)
		{
			_activityBlock = activityBlock;
			return this;
		}

		public ActivityBasicBuilder WithId(Guid id)
		{
			_id = id;
			return this;
		}
		
		public ActivityBasicBuilder WithCreated(ITraceableTimestamp created)
		{
			_created = created;
			return this;
		}
		
		public ActivityBasicBuilder WithModified(ITraceableTimestamp modified)
		{
			_modified = modified;
			return this;
		}

		public BasicType Build()
		{
			return new BasicType
			{
				ActivityBlock = _activityBlock,
				Id = _id,
				Created = _created,
				Modified = _modified,
			};
		}
	}
}
