/*
 * Presets every BadgeTextBuilder field to a fixed test text: a TestBadge key base, no instance
 * key, a goal-streak description, a day-count title and no progress message. These are the same
 * values BadgeFactory writes into its default badge.
 */
using AlviVel.Common.DataGeneration.Builders.Domain.Badges;
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Support.Naming;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Factories.Awards
{
	public static class BadgeTextFactory
	{
		public static BadgeTextBuilder CreateBuilder()
			=> new BadgeTextBuilder()
				.WithSequenceResourceKeyBase(new IdentifierString("TestBadge"))
				.WithInstanceResourceKeyBase(Maybe<IdentifierString>.Nothing)
				.WithDescriptionFormat(BadgeDescriptionFormat.ActivityGoalStreak)
				.WithTitleFormat(BadgeTitleFormat.DayCount)
				.WithProgressMessageFormat(ProgressMessageFormat.None);
	}
}
