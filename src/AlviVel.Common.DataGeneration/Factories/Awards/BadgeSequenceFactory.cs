/*
 * Creates BadgeSequence fixtures made of default badges or of badges the caller supplies. Every
 * sequence gets a new id, creation and modification stamps by the app at the current moment, and a
 * validFrom of now. Only progress visibility and strategy type vary by call.
 */
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Enums;
using AlviVel.Common.Shared.Extensions;

namespace AlviVel.Common.DataGeneration.Factories.Awards
{
	public static class BadgeSequenceFactory
	{
		/// <summary>
		/// Builds sequenceCount sequences of badgesPerSequence fresh badges each, all
		/// progress-visible. For example, 2 and 3 give two sequences of three distinct badges, six
		/// in total. A count of zero or less gives an empty list, and the list is returned already
		/// filled, so enumerating it twice yields the same objects.
		/// </summary>
		public static IEnumerable<BadgeSequence> Multiple(
			int sequenceCount,
			int badgesPerSequence,
			ProgressStrategyType progressStrategyType)
		{
			var sequences = new List<BadgeSequence>();

			for (var sequencesIndex = 0; sequencesIndex < sequenceCount; sequencesIndex++)
			{
				var badges = new List<Badge>();

				for (var badgesIndex = 0; badgesIndex < badgesPerSequence; badgesIndex++)
				{
					badges.Add(BadgeFactory.DefaultWithId(System.Guid.NewGuid()));
				}

				sequences.Add(
					new BadgeSequence(
						id: System.Guid.NewGuid(),
						created: TraceableTimestampFactory.ByAppAtNow,
						modified: TraceableTimestampFactory.ByAppAtNow,
						badges: badges,
						progressVisible: true,
						validFrom: UtcTimeFactory.Now,
						progressStrategyType: progressStrategyType));
			}


			return sequences;
		}

		public static BadgeSequence WithStrategyType(
			ProgressStrategyType progressStrategyType,
			Badge badge,
			bool progressVisible)
		{
			return WithStrategyType(progressStrategyType, new List<Badge>() { badge }, progressVisible);
		}

		public static BadgeSequence WithStrategyType(
			ProgressStrategyType progressStrategyType,
			IEnumerable<Badge> badges,
			bool progressVisible)
		{
			return new BadgeSequence(
						id: System.Guid.NewGuid(),
						created: TraceableTimestampFactory.ByAppAtNow,
						modified: TraceableTimestampFactory.ByAppAtNow,
						badges: badges.ToList(),
						progressVisible: progressVisible,
						validFrom: UtcTimeFactory.Now,
						progressStrategyType: progressStrategyType);
		}
	}
}
