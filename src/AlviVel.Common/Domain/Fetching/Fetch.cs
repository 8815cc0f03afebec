/*
 * Immutable record of one fetch from a monitor: a start stamp, counts of activity and step blocks,
 * the monitor status and the monitor's id, all set once in the constructor.
 */
using Newtonsoft.Json;
using NullGuard;
using AlviVel.Common.Identification;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared;
using AlviVel.Common.Shared.Enums;
using System;

namespace AlviVel.Common.Domain.Fetching
{
    [TypeQualifierAlias("Fetch")]
    public class Fetch
    {
        [AllowNull] private readonly Id<Monitor> monitorId;
        [AllowNull] private readonly MonitorStatus status;

        public Fetch(int startStamp,
            int numberOfActivityBlocks,
            [AllowNull] MonitorStatus status,
            int numberOfStepBlocks,
            [AllowNull] Id<Monitor> monitorId)
        {
            // Both fields carry AllowNull, but this constructor rejects a null status or monitor
            // id, so instances built through it hold both.
            if (status == null) throw new ArgumentNullException(nameof(status));
            if (monitorId is null) throw new ArgumentNullException(nameof(monitorId));
            StartStamp = startStamp;
            NumberOfActivityBlocks = numberOfActivityBlocks;
            this.status = status;
            NumberOfStepBlocks = numberOfStepBlocks;
            this.monitorId = monitorId;
        }

        [AllowNull]
        public Id<Monitor> MonitorId => monitorId;

        public int StartStamp { get; }

        public int NumberOfActivityBlocks { get; }

        public int NumberOfStepBlocks { get; }

        [AllowNull]
        public MonitorStatus Status => status;
    }
}
