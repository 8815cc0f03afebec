/*
 * Supplies ready-made Badge values for tests: a real one taken from a hard-coded sequence, a
 * deserialised unrecognised one, and defaults built through a preset BadgeBuilder. Each default
 * call draws a fresh Guid unless an id is passed to DefaultWithId.
 */
using System;
using System.Linq;
using AlviVel.Common.Awards;
using AlviVel.Common.DataGeneration.Builders.Domain.Badges;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Typing;

namespace AlviVel.Common.DataGeneration.Factories.Awards
{
	public static class BadgeFactory
	{
		/// <summary>
		/// Expression-bodied, so each read calls GoalStreakBadgeSequence again and takes its first
		/// badge.
		/// </summary>
		public static Badge Real => HardCodedBadgeSequences.GoalStreakBadgeSequence().First();
		public static Badge Unrecognised => new DeserialisedUnrecognisedBadge(Guid.NewGuid());

		public static Badge DefaultWithId(Guid id) => CreateBuilder().WithId(id).Build();

		public static BadgeBuilder CreateBuilder() => new BadgeBuilder()
			.WithId(Guid.NewGuid())
			.WithCreated(TraceableTimestampFactory.ByAppAtNow)
			.WithModified(TraceableTimestampFactory.ByAppAtNow)
			.WithAnimation(new BadgeAnimation(new BadgeAnimationKeyFrames(0, 1, 2, 3, 4)))
			.WithText(
				new BadgeText(
					sequenceResourceKeyBase: new IdentifierString("TestBadge"),
					instanceResourceKeyBase: Maybe.Maybe<IdentifierString>.Nothing,
					descriptionFormat: BadgeDescriptionFormat.ActivityGoalStreak,
					titleFormat: BadgeTitleFormat.DayCount,
					progressMessageFormat: ProgressMessageFormat.None))
			.WithTarget(new RuntimeTypedObject(3));
	}
}
