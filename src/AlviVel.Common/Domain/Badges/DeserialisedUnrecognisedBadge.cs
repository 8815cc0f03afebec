/*
 * Stands in for a badge when only its id is known: every other argument the Badge base constructor
 * needs comes from one set of static placeholder values shared by all instances. IsValid always
 * returns false, which marks an instance as a placeholder and not a real badge.
 */
using System;
using Newtonsoft.Json;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Common.Timestamp;
using AlviVel.Common.Typing;
using AlviVel.Maybe;

namespace AlviVel.Common.Domain.Badges
{
    [TypeQualifierAlias("Badge")]
    internal sealed class DeserialisedUnrecognisedBadge : Badge
    {
        /// <summary>
        /// Shared by every instance, and every key-frame value is zero.
        /// </summary>
        private static readonly BadgeAnimation BadgeAnimation = new BadgeAnimation(
            new BadgeAnimationKeyFrames(0, 0, 0, 0, 0)
        );

        /// <summary>
        /// Fixed text with no optional key, so every instance reports the same description, title
        /// and progress formats.
        /// </summary>
        private static readonly BadgeText BadgeText = new BadgeText(
            new IdentifierString("DeserialisedUnrecognisedBadge"),
            Maybe<IdentifierString>.Nothing,
            BadgeDescriptionFormat.ActivityGoalStreak,
            BadgeTitleFormat.DayCount,
            ProgressMessageFormat.DaysToGo
        );

        /// <summary>
        /// The one timestamp is passed for both timestamp arguments of the base constructor, with
        /// no component and no defined time.
        /// </summary>
        private static readonly TraceableTimestamp Timestamp = new TraceableTimestamp(
            ApplicationComponent.Unspecified,
            UtcTime.Undefined
        );

        private static readonly RuntimeTypedObject RuntimeTypedObject = new RuntimeTypedObject(string.Empty);

        internal DeserialisedUnrecognisedBadge(Guid id)
            : base(id, Timestamp, Timestamp, BadgeAnimation, BadgeText, RuntimeTypedObject)
        { }

        /// <summary>
        /// JsonIgnore keeps this always-false flag out of Json.NET output.
        /// </summary>
        [JsonIgnore]
        public override bool IsValid => false;
    }
}
