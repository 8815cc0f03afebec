/*
 * Defines the four fixed membership tiers with their ids, names, point thresholds and text
 * colours. All is a deferred LINQ query, so every enumeration parses the ids again and builds new
 * Tier objects stamped with the current value of LastUpdated.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using AlviVel.Common.Shared;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Common.Timestamp;

namespace AlviVel.Common.Domain.Life.Tiers
{
    public static class StaticTiers
    {
        /// <summary>
        /// This field is public and writable, and All is evaluated lazily, so a new value here
        /// affects the tiers built by later enumerations.
        /// </summary>
        public static UtcTime LastUpdated = new UtcTime(new Date(2020, 4, 3), TimeOfDay.Midday);

        public static IEnumerable<Tier> All = MakeTiers();

        /// <summary>
        /// Thresholds rise with each tier: 0, 3000, 6000 and 12000 points. Bronze starts at 0, so
        /// any non-negative total reaches at least that tier.
        /// </summary>
        private static IEnumerable<Tier> MakeTiers() => new (string, string, int, Color)[]
            {
                ("a5d7033a-2ffd-46f0-9ae9-248872465272", "Bronze", 0, Color.FromArgb(255, 233, 214)),
                ("822b44a4-1463-40a8-8b46-376ac0b4c96c", "Silver", 3000, Color.White),
                ("125b29bc-198f-4bd3-9a3a-df786fbc5a89", "Gold", 6000, Color.FromArgb(255, 236, 167)),
                ("9c576292-63a9-4323-9c17-54b3fbddd50c", "Platinum", 12000, Color.FromArgb(96, 96, 96))
            }
            .Select(TierFromData);

        private static Tier TierFromData((string idString, string name, int threshold, Color textColor) data) => new Tier(
            Guid.Parse(data.idString),
            CreateTimestamp(),
            CreateTimestamp(),
            new IdentifierString(data.name),
            data.threshold,
            data.textColor
        );

        /// <summary>
        /// Created and modified both receive the same LastUpdated time, attributed to the Timing
        /// component.
        /// </summary>
        private static TraceableTimestamp CreateTimestamp() => new TraceableTimestamp(ApplicationComponent.Timing, LastUpdated);
    }
}
