/*
 * Event data for one dog's block load, holding activity blocks, step blocks or both, plus a status
 * naming which kind and source the result has. The two shorter constructors set the other list to
 * null, so readers should go by Status or check for null before using a list.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Facades.Activity
{
    public class BlockDataResult : EventArgs
    {
        private readonly Guid _dogId;
        private readonly List<ActivityBlock> _activityBlockData;
        private readonly List<StepBlock> _stepBlockData;

        /// <summary>
        /// Each value pairs a source with a block kind; the NoData values are the remote cases with
        /// no data.
        /// </summary>
        public enum EventStatus
        {
            LocalActivityBlocks,
            RemoteActivityBlocks,
            RemoteActivityBlocksNoData,
            LocalStepBlocks,
            RemoteStepBlocks,
            RemoteStepBlocksNoData
        }

        /// <summary>
        /// The list's type picks this constructor or the step-block one. Passing a bare null is
        /// ambiguous and will not compile.
        /// </summary>
        public BlockDataResult(Dog dog, List<ActivityBlock> activityBlocks, EventStatus status) : this(dog, activityBlocks, null, status)
        {
        }

        public BlockDataResult(Dog dog, List<StepBlock> stepBlocks, EventStatus status) : this(dog, null, stepBlocks, status)
        {
        }

        public BlockDataResult(Dog dog, List<ActivityBlock> activityBlocks, List<StepBlock> stepBlocks, EventStatus status)
        {
            // Only the dog's Id is kept, so a null dog throws here and later changes to the Dog
            // object are not seen.
            _dogId = dog.Id;
            _activityBlockData = activityBlocks;
            _stepBlockData = stepBlocks;
            Status = status;
        }

        public List<StepBlock> StepBlocks => _stepBlockData;

        public List<ActivityBlock> ActivityBlocks => _activityBlockData;

        public EventStatus Status { get; }
    }
}
