/*
 * Holds a dog's badges in progress: an id, a last-modified timestamp and a time series of
 * BadgeInProgress occurrences. The constructor rejects a null timestamp or a null series. The
 * getters check for null again and throw InvalidOperationException instead of returning null. Both
 * fields are readonly, so an instance does not change after it is constructed.
 */
using System;
using AlviVel.Common.Collections;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Support;
using AlviVel.Common.Typing;

namespace AlviVel.Common.Domain.Badges
{
    [TypeQualifierAlias("DogBadgesInProgress")]
    public class DogBadgesInProgress
    {
        private readonly ITraceableTimestamp modified;
        private readonly TimeSeries<BadgeInProgress, Occurrence<BadgeInProgress>> badgesInProgress;

        public DogBadgesInProgress(
            Guid id,
            ITraceableTimestamp modified,
            TimeSeries<BadgeInProgress, Occurrence<BadgeInProgress>> badgesInProgress)
        {
            if (modified == null)
            {
                throw new ArgumentNullException(nameof(modified));
            }

            if (badgesInProgress == null)
            {
                throw new ArgumentNullException(nameof(badgesInProgress));
            }

            // The id is not validated, so Guid.Empty is accepted.
            Id = id;

            this.modified = modified;
            this.badgesInProgress = badgesInProgress;
        }

        public Guid Id { get; }

        /// <summary>
        /// Throws InvalidOperationException rather than return null if the field was never set.
        /// </summary>
        public ITraceableTimestamp Modified => modified ?? throw new InvalidOperationException();

        public TimeSeries<BadgeInProgress, Occurrence<BadgeInProgress>> BadgesInProgress => badgesInProgress ?? throw new InvalidOperationException();
    }
}
