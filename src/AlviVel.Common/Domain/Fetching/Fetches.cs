/*
 * Holds the fetches recorded for one dog as a FetchSeries inside a domain object. FetchSeries is a
 * time series of fetch occurrences that can report its last key. Fetches are not added in place:
 * Add hands this object, a selector for the All series and the fetch to a TrackingUpdater and
 * returns the Update it produces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using NullGuard;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Common.UpdateTracking;
using AlviVel.Maybe;

namespace AlviVel.Common.Domain.Fetching
{
    [TypeQualifierAlias("Fetches")]
    public class Fetches : DomainObject
    {
        [AllowNull]
        private readonly FetchSeries fetches;

        public Fetches(Guid id, ITraceableTimestamp created, ITraceableTimestamp modified,
            [AllowNull] FetchSeries fetches) : base(id, created, modified)
        {
            if (created == null) throw new ArgumentNullException(nameof(created));
            if (modified == null) throw new ArgumentNullException(nameof(modified));
            // A null series is rejected, so All is non-null for objects built through this
            // constructor.
            if (fetches == null) throw new ArgumentNullException(nameof(fetches));
            this.fetches = fetches;
        }

        /// <summary>
        /// Keyed by the dog, with the dog's own created and modified timestamps.
        /// </summary>
        public Fetches(Dog dog, FetchSeries fetches)
            : this((dog ?? throw new ArgumentNullException(nameof(dog))).Id, dog.Created, dog.Modified, fetches)
        {
        }

        [AllowNull]
        public FetchSeries All => fetches;

        public Update<Fetches> Add(Fetch fetch, TrackingUpdater trackingUpdater)
        {
            if (fetch == null) throw new ArgumentNullException(nameof(fetch));
            if (trackingUpdater == null) throw new ArgumentNullException(nameof(trackingUpdater));
            return trackingUpdater.Update(this, fetches => fetches.All, fetch);
        }
    }

    public class FetchSeries
        : AlviVel.Common.Collections.TimeSeries<Fetch, Occurrence<Fetch>>
    {
        /// <summary>
        /// For Json deserialization
        /// </summary>
        public FetchSeries()
        {
        }

        public FetchSeries(IEnumerable<Occurrence<Fetch>> fetches) : base(fetches)
        {
            if (fetches == null) throw new ArgumentNullException(nameof(fetches));
        }

        /// <summary>
        /// Takes the last key in the order Keys returns them and wraps it with ToMaybe; on an empty
        /// series LastOrDefault supplies the key type's default value.
        /// </summary>
        [return: AllowNull]
        public Maybe<UtcTime> LastFetchTime => Keys().LastOrDefault().ToMaybe();
    }
}
