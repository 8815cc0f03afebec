/*
 * Wraps any number of affiliation occurrences in an Affiliations value, with a new Guid and stamps
 * made by the app at the current time.
 */
using System;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Domain.ParameterSeries;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Common.Support;

namespace AlviVel.Common.DataGeneration.Factories.Domain.Life
{
    public static class AffiliationsFactory
    {
        public static Affiliations WithAffiliations(
            params Occurrence<Affiliation>[] affiliations) =>
                new Affiliations(Guid.NewGuid(), TraceableTimestampFactory.ByAppAtNow,
                    TraceableTimestampFactory.ByAppAtNow, new AffiliationSeries(affiliations));

               /// <summary>
               /// Calls WithAffiliations with no arguments, so the series gets an empty array.
               /// </summary>
               public static Affiliations Empty => WithAffiliations();
    }
}
