/*
 * Holds a dog's series of affiliations as a domain object and rejects any series with more than
 * one insurer. Insurance and Sponsor read through to the series. Add hands the change to a
 * TrackingUpdater and returns the resulting Update, leaving this instance as it was.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Domain.ParameterSeries;
using AlviVel.Common.Serialisation;
using AlviVel.Common.UpdateTracking;
using AlviVel.Maybe;

namespace AlviVel.Common.Domain.Life
{
    [TypeQualifierAlias(nameof(Affiliations))]
    public class Affiliations : DomainObject
    {
        private readonly AffiliationSeries bag;
        
        /// <summary>
        /// The field is set only in the constructor after the guards, so this throw marks an
        /// instance built without it.
        /// </summary>
        public AffiliationSeries All => bag ?? throw new InvalidOperationException();
        
        public Affiliations(Guid id, ITraceableTimestamp created, ITraceableTimestamp modified, AffiliationSeries affiliations) : base(id, created, modified)
        {
            NullGuard.NotNull(created, nameof(created));
            NullGuard.NotNull(modified, nameof(modified));
            NullGuard.NotNull(affiliations, nameof(affiliations));
            
            // Counts the occurrences AllFiltered returns whose affiliate kind is Insurer. For
            // example, one insurer and one vet gives a count of 1 and passes, while two insurers
            // give 2 and throw ArgumentException.
            if (affiliations.AllFiltered().Count(occ => occ.Value.Affiliate.Kind == AffiliateKind.Insurer) > 1)
                throw new ArgumentException();
            
            bag = affiliations;
        }

        /// <summary>
        /// Keyed by the dog, with the dog's own created and modified timestamps.
        /// </summary>
        public Affiliations(Dog dog, AffiliationSeries affiliations)
            : this((dog ?? throw new ArgumentNullException(nameof(dog))).Id, dog.Created, dog.Modified, affiliations)
        {
        }
        
        /// <summary>
        /// Both properties pass through the series' own values and throw only if the series returns
        /// null.
        /// </summary>
        public Maybe<Affiliation> Insurance => All.Insurance ?? throw new InvalidOperationException();
        
        public Maybe<Affiliation> Sponsor => All.Sponsor ?? throw new InvalidOperationException();
        
        public Update<Affiliations> Add(Affiliation affiliation, TrackingUpdater trackingUpdater)
        {
            NullGuard.NotNull(affiliation, nameof(affiliation));
            NullGuard.NotNull(trackingUpdater, nameof(trackingUpdater));
            
            // The lambda points the updater at the All series. The single-insurer limit is checked
            // only in the constructor, so Add itself does not test it, and a null result from the
            // updater becomes InvalidOperationException.
            return trackingUpdater.Update<Affiliations, Affiliation, AffiliationSeries>(this, affiliations => affiliations.All, affiliation) 
                   ?? throw new InvalidOperationException();
        }
    }
}
