/*
 * AffiliationSeries is a time series of affiliation occurrences that can reduce its history to the
 * affiliations currently in force. For exclusive affiliate kinds it keeps only the latest
 * occurrence per kind, and for non-exclusive kinds the latest per affiliate. AllFiltered merges
 * both reduced views, and Insurance and Sponsor are read from them.
 */
using AlviVel.Common.Collections;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Maybe;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlviVel.Common.Domain.ParameterSeries
{
    public class AffiliationSeries :
        TimeSeries<Affiliation, Occurrence<Affiliation>>
    {
        /// <summary>
        /// For TimeSeries constructor.
        /// </summary>
        public AffiliationSeries()
        { }

        /// <summary>
        /// For TimeSeries constructor.
        /// </summary>
        public AffiliationSeries(IEnumerable<Occurrence<Affiliation>> affiliations) : base(affiliations)
        {
            if (affiliations == null)
            {
                throw new ArgumentNullException(nameof(affiliations), "[NullGuard] affiliations is null.");
            }
        }

        /// <summary>
        /// Resolved once when the type initialises; Enumerable.Single throws unless exactly one
        /// hardcoded insurer has this key, and the type then cannot be used.
        /// </summary>
        private static readonly Affiliate NotInsured = HardcodedAffiliates.Insurers.Single(a => a.ResourceKey == "NotInsured");

        /// <summary>
        /// Example: insurer A at t1, then the NotInsured insurer at t2. If the insurer kind is
        /// exclusive, only the t2 occurrence survives filtering, and the Where step leaves the
        /// result empty.
        /// </summary>
        public Maybe<Affiliation> Insurance =>
            FilteredExclusives().Select(occ => occ.Value).SingleMaybe(affiliation => affiliation.Affiliate.Kind == AffiliateKind.Insurer)
                .Where(affiliation => !affiliation.Affiliate.Equals(NotInsured))
            ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Maybe.Maybe`1<AlviVel.Common.Domain.Life.Affiliation> AlviVel.Common.Domain.ParameterSeries.AffiliationSeries::Insurance()' is null.");

        /// <summary>
        /// Latest sponsorship by Time among the filtered occurrences; an older one is returned only
        /// when no newer filtered sponsorship exists.
        /// </summary>
        public Maybe<Affiliation> Sponsor =>
            AllFiltered().OrderBy(occ => occ.Time).Select(occ => occ.Value)
                .LastMaybe(affiliation => affiliation.IsSponsorship)
            ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Maybe.Maybe`1<AlviVel.Common.Domain.Life.Affiliation> AlviVel.Common.Domain.ParameterSeries.AffiliationSeries::Sponsor()' is null.");

        private IEnumerable<Occurrence<Affiliation>> FilteredExclusives()
        {
            var groupOfExclusives =
                from a in this
                group a by a.Value.Affiliate.Kind into @group
                where @group.Key.IsExclusive
                select @group;

            foreach (var @group in groupOfExclusives)
            {
                // OrderBy is stable, so among occurrences with equal Time the one enumerated last
                // is kept.
                yield return @group.OrderBy(occurrence => occurrence.Time).Last();
            }
        }

        private IEnumerable<Occurrence<Affiliation>> FilteredNonExclusives()
        {
            // Grouped by the affiliate itself rather than its kind, so two different non-exclusive
            // affiliates of one kind both survive.
            var groupsOfNonExclusives =
                from occ in this
                where !occ.Value.Affiliate.Kind.IsExclusive
                group occ by occ.Value.Affiliate;

            foreach (var @group in groupsOfNonExclusives)
            {
                yield return @group.OrderBy(occurrence => occurrence.Time).Last();
            }
        }

        public IEnumerable<Occurrence<Affiliation>> AllFiltered()
        {
            // Union also drops occurrences that are equal under default equality.
            return FilteredExclusives().Union(FilteredNonExclusives())
                ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.Collections.Generic.IEnumerable`1<AlviVel.Common.Support.Occurrence`1<AlviVel.Common.Domain.Life.Affiliation>> AlviVel.Common.Domain.ParameterSeries.AffiliationSeries::AllFiltered()' is null.");
        }
    }
}
