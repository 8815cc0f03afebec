/*
 * Event data for a dog's block results, carrying either activity blocks or step blocks together
 * with a status that names which kind and which source the result reports, plus the date it
 * concerns.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models;
using System;
using System.Collections.Generic;

namespace AlviVel.Mobile.UI.Facades.Activity
{
    public class BlockDataResult : EventArgs
    {
        /// <summary>
        /// The two short constructors chain into the full one with null for the other list, so one
        /// of ActivityBlocks and StepBlocks is null; passing a literal null list to them is
        /// ambiguous and will not compile.
        /// </summary>
        public BlockDataResult(
            AlviVel.Common.Domain.Dog dog,
            List<AlviVel.Mobile.Models.ActivityBlock> activityBlocks,
            EventStatus status,
            Date dateForSync)
            : this(dog, activityBlocks, null, status, dateForSync)
        { }

        public BlockDataResult(
            AlviVel.Common.Domain.Dog dog,
            List<StepBlock> stepBlocks,
            EventStatus status,
            Date dateForSync)
            : this(dog, null, stepBlocks, status, dateForSync)
        { }

        public BlockDataResult(
            AlviVel.Common.Domain.Dog dog,
            List<AlviVel.Mobile.Models.ActivityBlock> activityBlocks,
            List<StepBlock> stepBlocks,
            EventStatus status,
            Date dateForSync)
        {
            Dog = dog;
            ActivityBlocks = activityBlocks;
            StepBlocks = stepBlocks;
            Status = status;
            DateForSync = dateForSync;
        }
        public List<StepBlock> StepBlocks { get; }
        public List<AlviVel.Mobile.Models.ActivityBlock> ActivityBlocks { get; }
        public EventStatus Status { get; }
        public AlviVel.Common.Domain.Dog Dog { get; }
        /// <summary>
        /// Unlike the other properties, the sync date can be reassigned after construction.
        /// </summary>
        public Date DateForSync { get; set; }

        public enum EventStatus
        {
            LocalActivityBlocks = 0,
            RemoteActivityBlocks = 1,
            RemoteActivityBlocksNoData = 2,
            LocalStepBlocks = 3,
            RemoteStepBlocks = 4,
            RemoteStepBlocksNoData = 5
        };
    }
}
