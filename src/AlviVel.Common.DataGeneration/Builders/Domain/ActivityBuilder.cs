/*
 * Assembles an Activity from an id, an optional ActivityBlock wrapped in Maybe, and two
 * timestamps. Each With method records one value and returns the same builder, so calls can be
 * chained, and Build hands the recorded values to the Activity constructor. Any field that is
 * never set keeps its type's default, so an unset id reaches Activity as Guid.Empty.
 */
using System;
using AlviVel.Common.Domain;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Support;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Builders.Domain
{
    public class ActivityBuilder : IBuilder<Activity>
    {
        private Guid _id;
        private Maybe<ActivityBlock> _activityBlock;
        private ITraceableTimestamp _created;
        private ITraceableTimestamp _modified;

        public ActivityBuilder WithId(Guid id)
        {
            _id = id;
            return this;
        }

        public ActivityBuilder WithActivityBlock(Maybe<ActivityBlock> activityBlock)
        {
            _activityBlock = activityBlock;
            return this;
        }

        public ActivityBuilder WithCreated(ITraceableTimestamp created)
        {
            _created = created;
            return this;
        }

        public ActivityBuilder WithModified(ITraceableTimestamp modified)
        {
            _modified = modified;
            return this;
        }

        /// <summary>
        /// Each call creates a new Activity from the current field values, so calling Build twice
        /// gives two separate objects with identical data.
        /// </summary>
        public Activity Build()
        {
            return new Activity(_id, _activityBlock, _created, _modified);
        }
    }
}
