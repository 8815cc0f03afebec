/*
 * Builds two fixed badge sequences from literal tables: a goal-streak sequence whose targets are
 * day counts and a distance sequence whose targets are distances. AllBadgeSequences calls the two
 * builders in order, and AllBadges flattens that result into single badges. Streak badges come
 * from a LINQ projection through MakeGoalStreakBadge, while distance badges come from a loop that
 * derives one animation key frame from each row's frame count. Each call builds new objects, so no
 * state is shared between calls, and every badge and sequence is stamped by
 * ApplicationComponent.Admin with the same created and modified time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Enums;
using AlviVel.Common.Shared;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Common.Timestamp;
using AlviVel.Common.Typing;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;

namespace AlviVel.Common.Domain.Badges
{
    /// <summary>
    /// Fixed badge sequences defined in code rather than loaded from storage; ids must stay stable
    /// because stored badges refer to them.
    /// </summary>
    public static class HardCodedBadgeSequences
    {
        /// <summary>
        /// Builds a new list on each call and caches nothing, so every caller gets its own freshly
        /// built sequences and badges.
        /// </summary>
        public static IEnumerable<BadgeSequence> AllBadgeSequences()
        {
            // List order decides enumeration order, so streak badges come before distance badges
            // in AllBadges; a builder added here shows up in both public enumerations.
            var allBadges = new List<BadgeSequence>
            {
                GoalStreakBadgeSequence(),
                DistanceUkBadgeSequence()
            };
            
            // Returned as IEnumerable over the List, so callers see the two sequences in the order
            // they were added above.
            return allBadges;
        }
        
        /// <summary>
        /// Flattens every sequence into one list of badges, goal-streak badges first.
        /// </summary>
        public static IEnumerable<Badge> AllBadges() => AllBadgeSequences().SelectMany(x => x);
        
        /// <summary>
        /// The badges query is deferred and only runs inside the ToList call passed to the
        /// constructor, which invokes MakeGoalStreakBadge once for each of the 17 rows. Progress is
        /// visible for this sequence, unlike the distance sequence.
        /// </summary>
        public static BadgeSequence GoalStreakBadgeSequence()
        {
            // The sequence id and each badge id are persisted keys; changing any of them detaches
            // badges already earned.
            var badgeSequenceId = Guid.Parse("e8de3110-832a-416d-b63b-30ca540a5a1c");

            // Day counts ascend; each becomes the badge target read back as an int by the
            // day-count title and days-to-go message.
            var badges = from data in new[]
                {
                    (Id: "3821c36d-a05a-48c7-93dd-7bd7eb419ccb", DayCount: 3),
                    (Id: "75884637-7bb0-4587-99cc-ce4eeb3a0c48", DayCount: 7),
                    (Id: "2df066e2-a62a-4f7c-92da-10bbc32b0e07", DayCount: 14),
                    (Id: "9ac45974-2bda-45de-9d9e-40168d676068", DayCount: 30),
                    (Id: "e889632b-b640-4cad-b738-0dfe855eedeb", DayCount: 60),
                    (Id: "12f5dc44-9c52-4628-98ee-23c7b15d8087", DayCount: 90),
                    (Id: "87ca8d3a-3b84-49ea-a01c-7b2ec821708c", DayCount: 120),
                    (Id: "27c232ce-021a-470b-a0b9-ec2444997795", DayCount: 180),
                    (Id: "4d2d91e5-b9aa-4652-b8b2-a3e1250b2753", DayCount: 270),
                    (Id: "b2613cac-c6b4-4e5a-bc5b-2fa6e41b6f76", DayCount: 365),
                    (Id: "1fdc0a88-9d73-413f-a82f-0f8665e69740", DayCount: 500),
                    (Id: "f57f1232-a09c-40bd-b3c6-0a747c2a041d", DayCount: 730),
                    (Id: "fd46f6ef-3561-4b7b-8360-67273728c02b", DayCount: 1000),
                    (Id: "51420d2e-c736-489b-ac47-c5ca8bc79e6d", DayCount: 1095),
                    (Id: "feac875a-6809-455b-a106-412b034d0e22", DayCount: 1461),
                    (Id: "4807a570-5957-4f67-9e39-098b4471ef1f", DayCount: 1826),
                    (Id: "508c29ab-398f-4af8-8d9a-74f5deb6f1ea", DayCount: 3653)
                }
                select MakeGoalStreakBadge(data);

            // Required sequence, released ahead of the optional distance sequence.
            return new BadgeSequence(
                badgeSequenceId,
                created: new TraceableTimestamp(
                    ApplicationComponent.Admin,
                    new UtcTime(new Date(2019, 2, 1), TimeOfDay.StartOfDay)),
                modified: new TraceableTimestamp(
                    ApplicationComponent.Admin,
                    new UtcTime(new Date(2019, 2, 1), TimeOfDay.StartOfDay)),
                badges: badges.ToList(),
                progressVisible: true,
                validFrom: new UtcTime(new Date(2019, 2, 1), TimeOfDay.Midday),
                progressStrategyType: ProgressStrategyType.ActivityGoalStreakStrategy);
        }
        
        /// <summary>
        /// Every streak badge shares the same text keys and animation; only the id and day target
        /// differ.
        /// </summary>
        private static Badge MakeGoalStreakBadge((string Id, int DayCount) data)
        {
            // The target is a RuntimeTypedObject wrapping a plain int day count, not a Distance.
            // The instance body key is Nothing and the description format is ActivityGoalStreak,
            // while the distance formatter reads InstanceBodyKeyBase.Value, which only the
            // distance badges set.
            return new Badge(
                Guid.Parse(data.Id),
                created: new TraceableTimestamp(
                    ApplicationComponent.Admin,
                    new UtcTime(new Date(2019, 2, 1), TimeOfDay.StartOfDay)),
                modified: new TraceableTimestamp(
                    ApplicationComponent.Admin,
                    new UtcTime(new Date(2019, 2, 1), TimeOfDay.StartOfDay)),
                animation: new BadgeAnimation(new BadgeAnimationKeyFrames(20, 158, 297, 412, 637)),
                text: new BadgeText(
                    new IdentifierString("ActivityGoalStreak"),
                    Maybe<IdentifierString>.Nothing,
                    BadgeDescriptionFormat.ActivityGoalStreak,
                    BadgeTitleFormat.DayCount,
                    ProgressMessageFormat.DaysToGo),
                new RuntimeTypedObject(data.DayCount));
        }

        /// <summary>
        /// Builds 20 distance badges with the Distance description format, Named titles and no
        /// progress message, under DistanceUkStrategy. Taking the marathon's 26.2 miles as about
        /// 42.2 km, the targets ascend from 0.5 km to 40075 km, so the marathon sits between
        /// Snowdon at 15 km and LondonBrighton at 84 km.
        /// </summary>
        public static BadgeSequence DistanceUkBadgeSequence()
        {
            var badgeSequenceId = Guid.Parse("de6d68aa-87af-4d83-b446-d05845056faf");

            // Each row holds id, animation length in frames, resource key, target measure and its
            // unit. The marathon alone is set in miles.
            var data = new[]
            {
                (Guid.Parse("177d7dc1-6833-465d-89da-5b2b92d804d6"), 677, "Stonehenge", 0.5, DistanceUnit.Kilometre),
                (Guid.Parse("70b33226-05f5-4a8a-a399-63f492202f02"), 677, "OxfordStreet", 5.0, DistanceUnit.Kilometre),
                (Guid.Parse("a03a9516-2509-4b45-bd40-128e42e964c6"), 840, "Snowdon", 15.0, DistanceUnit.Kilometre),
                (Guid.Parse("8f1c1705-463e-487f-ab75-3fb95b689ed8"), 677, "Marathon", 26.2, DistanceUnit.Mile),
                (Guid.Parse("f1937e65-a97d-49e8-b8cd-2f54823a74e7"), 1038, "LondonBrighton", 84.0, DistanceUnit.Kilometre),
                (Guid.Parse("09f6c91d-33b5-41b5-b10b-050307aff549"), 1037, "LochNess", 130.0, DistanceUnit.Kilometre),
                (Guid.Parse("9a0e4574-d317-466c-af33-d5103806a5a3"), 1380, "BlackpoolScarborough", 208.0, DistanceUnit.Kilometre),
                (Guid.Parse("195c7ba8-572f-4e40-be92-8c035d11bc07"), 1500, "Thames", 296.0, DistanceUnit.Kilometre),
                (Guid.Parse("45bb3ba4-e83c-41f2-9e47-2d3237ccfeca"), 877, "PennineWay", 431.0, DistanceUnit.Kilometre),
                (Guid.Parse("a0ea92f4-cac8-45e0-a727-7be35fb3fcf5"), 993, "LondonEdinburgh", 607.0, DistanceUnit.Kilometre),
                (Guid.Parse("9b7c377e-32c2-4810-b616-fa27a9fbbeba"), 971, "SouthCoast", 800.0, DistanceUnit.Kilometre),
                (Guid.Parse("2f4294e6-f710-4138-a809-0f2e4740d8c2"), 925, "DoverCannes", 1107.0, DistanceUnit.Kilometre),
                (Guid.Parse("21c8b241-bdbe-445d-a309-ddde754b2594"), 944, "LandsEndJohnOGroats", 1407.0, DistanceUnit.Kilometre),
                (Guid.Parse("5f196891-f5f2-4b10-9b5d-8ef4f1ee3f21"), 1260, "LondonGibraltar", 2078.0, DistanceUnit.Kilometre),
                (Guid.Parse("c1ead7ce-cce3-4e43-82cf-1a179b8a2631"), 1006, "LapWales", 2961.0, DistanceUnit.Kilometre),
                (Guid.Parse("db0fd37f-319c-4eb0-928b-99dfcfa84c20"), 1200, "UsaCoastToCoast", 4736.0, DistanceUnit.Kilometre),
                (Guid.Parse("76dbecf4-0e35-4293-9480-3119582d57b5"), 1006, "RoundBritain", 8000.0, DistanceUnit.Kilometre),
                (Guid.Parse("3e0a84fb-569f-43cf-97eb-e299d994a23e"), 1006, "LengthAfrica", 10584.0, DistanceUnit.Kilometre),
                (Guid.Parse("561a977e-8b21-4e33-b95e-c02cd920cb87"), 1525, "PoleToPole", 20004.0, DistanceUnit.Kilometre),
                (Guid.Parse("49b1b9fa-18ef-4c37-b36d-e8e8f4eb0c15"), 1380, "RoundWorld", 40075.0, DistanceUnit.Kilometre)
            };

            // Badges are appended in table order, so the sequence keeps the row order of the data
            // array.
            var badges = new List<Badge>();

            // The tuple is deconstructed by position, so the second column is the total frame
            // count and becomes the last key frame. Measure and unit become a Distance that keeps
            // its own unit, and the formatter converts it later: for a kilometre user the
            // marathon's 26.2 miles × 1.609344 = 42.1648, shown as 42.2. The smallest frame count
            // here is 677, so the derived fourth key frame is never below 378; for PoleToPole,
            // 1525 − 299 gives 1226.
            foreach (var (id, fileSize, sequenceResourceKey, measure, distanceUnit) in data)
            {
                // The fourth key frame sits 299 frames before the end; for 677 frames it lands at
                // 378.
                var end = fileSize - 299;

                // Titles use the named resource key and progress shows no message, unlike the
                // streak badges.
                badges.Add(new Badge(
                    id,
                    created: new TraceableTimestamp(
                        ApplicationComponent.Admin,
                        new UtcTime(new Date(2019, 2, 1), TimeOfDay.StartOfDay)),
                    modified: new TraceableTimestamp(
                        ApplicationComponent.Admin,
                        new UtcTime(new Date(2019, 2, 1), TimeOfDay.StartOfDay)),
                    animation: new BadgeAnimation(new BadgeAnimationKeyFrames(20, 158, 296, end, fileSize)),
                    text: new BadgeText(
                        new IdentifierString("Distance"),
                        new IdentifierString(sequenceResourceKey).ToMaybe(),
                        BadgeDescriptionFormat.Distance,
                        BadgeTitleFormat.Named,
                        ProgressMessageFormat.None),
                    new RuntimeTypedObject(Distance.From(distanceUnit, measure))));
            }

            // Optional sequence with its own progress strategy and later release date.
            return new BadgeSequence(
                badgeSequenceId,
                created: new TraceableTimestamp(
                    ApplicationComponent.Admin,
                    new UtcTime(new Date(2019, 2, 1), TimeOfDay.StartOfDay)),
                modified: new TraceableTimestamp(
                    ApplicationComponent.Admin,
                    new UtcTime(new Date(2019, 2, 1), TimeOfDay.StartOfDay)),
                badges: badges,
                progressVisible: false,
                validFrom: new UtcTime(new Date(2019, 5, 11), TimeOfDay.Midday),
                progressStrategyType: ProgressStrategyType.DistanceUkStrategy);
        }
    }
}
