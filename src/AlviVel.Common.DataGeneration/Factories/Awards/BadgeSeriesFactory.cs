/*
 * Turns badges into a BadgeSeries of occurrences spaced one minute apart.
 */
using System.Collections.Generic;
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Domain.ParameterSeries;
using AlviVel.Common.Support;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Factories.Awards
{
	public static class BadgeSeriesFactory
	{
		public static BadgeSeries FromBadges(IEnumerable<Badge> badges, UtcTime startTime)
		{
			var occurrences = new List<Occurrence<Badge>>();

			foreach (var badge in badges)
			{
				// The assignment advances startTime before it is used, so the first badge lands
				// one minute after startTime. Starting at T with three badges gives T+1, T+2 and
				// T+3 minutes.
				occurrences.Add(
					new Occurrence<Badge>(
						time: startTime = startTime.AddMinutes(1),
						value: badge));
			}

			return new BadgeSeries(occurrences);
		}
	}
}
