/*
 * Wraps badges with a Progress value and a time to give BadgeInProgress fixtures at three fixed
 * stages. FromBadge instead starts a given badge at zero toward its own target.
 */
using System;
using AlviVel.Common.Awards;
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Time;
using AlviVel.Common.Typing;

namespace AlviVel.Common.DataGeneration.Factories.Awards
{
	public static class BadgeInProgressFactory
	{
		public static BadgeInProgress FromBadge(Badge badge)
			=> new BadgeInProgress(badge, new Progress(0, badge.Target), UtcTimeFactory.Now);

		public static BadgeInProgress NotStarted(UtcTime at)
			=> MakeWithProgress(new Progress(0, new RuntimeTypedObject(2)), at);

		public static BadgeInProgress InProgress(UtcTime at)
			=> MakeWithProgress(new Progress(0.5, new RuntimeTypedObject(1)), at);

		public static BadgeInProgress Complete(UtcTime at)
			=> MakeWithProgress(new Progress(1, new RuntimeTypedObject(0)), at);

		/// <summary>
		/// Each staged fixture gets a new default badge from BadgeFactory, so its badge id differs
		/// on every call.
		/// </summary>
		private static BadgeInProgress MakeWithProgress(Progress progress, UtcTime at)
			=> new BadgeInProgress(BadgeFactory.DefaultWithId(Guid.NewGuid()), progress, at);
	}
}
