/*
 * Presets a TierBuilder with a new id, app timestamps at now, a threshold of 100, the name
 * TierName and white text, so tests change only what they need.
 */
using System;
using AlviVel.Common.DataGeneration.Builders.Domain.Life.Tiers;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Common.Domain.Life.Tiers;
using AlviVel.Common.Support.Naming;
using System.Drawing;

namespace AlviVel.Common.DataGeneration.Factories.Domain
{
	public static class TierFactory
	{
		public static TierBuilder CreateBuilder()
			=> new TierBuilder()
				.WithId(Guid.NewGuid())
				.WithCreated(TraceableTimestampFactory.ByAppAtNow)
				.WithModified(TraceableTimestampFactory.ByAppAtNow)
				.WithThreshold(100)
				.WithName(new NonEmptyString("TierName"))
				.WithTextColor(Color.White);
	}
}
