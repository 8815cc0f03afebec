/*
 * Holds a dog's series of distance adjustments under the dog's own id, as a domain object with
 * created and updated timestamps. Add passes the record, a selector for its series and the new
 * adjustment to a TrackingUpdater, and returns the resulting Update.
 */
using System;
using NullGuard;
using AlviVel.Common.Domain;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Serialisation;
using AlviVel.Common.UpdateTracking;

namespace AlviVel.Common.DistanceCalculation
{
    /// <summary>
    /// Per-dog record of distance adjustments over time.
    /// </summary>
    [TypeQualifierAlias("DogDistanceAdjustments")]
    public class DogDistanceAdjustments : DomainObject
    {
        /// <summary>
        /// Marked AllowNull, yet the constructor rejects a null series, so it is always set once
        /// construction finishes.
        /// </summary>
        [AllowNull] private readonly DistanceAdjustmentSeries distanceAdjustments;

        /// <summary>
        /// The dog's id is the id of this record.
        /// </summary>
        public DogDistanceAdjustments(Identification.Id<Dog> dogId, DistanceAdjustmentSeries distanceAdjustmentSeries,
            ITraceableTimestamp createdTimestamp, ITraceableTimestamp updatedTimestamp)
            : base((dogId ?? throw new ArgumentNullException(nameof(dogId))).AsGuid, createdTimestamp, updatedTimestamp)
        {
            // These checks run after the base constructor has already received both timestamps, so
            // a null timestamp reaches the base first.
            if (createdTimestamp == null) throw new ArgumentNullException(nameof(createdTimestamp));
            if (updatedTimestamp == null) throw new ArgumentNullException(nameof(updatedTimestamp));
            distanceAdjustments = distanceAdjustmentSeries ?? throw new ArgumentNullException(nameof(distanceAdjustmentSeries));
        }

        [NotNull]
        public DistanceAdjustmentSeries DistanceAdjustments => distanceAdjustments;

        /// <summary>
        /// The selector points the updater at DistanceAdjustments as the series that receives the
        /// new adjustment.
        /// </summary>
        [NotNull]
        public Update<DogDistanceAdjustments> Add(DistanceAdjustment distanceAdjustment,
            TrackingUpdater trackingUpdater)
        {
            if (distanceAdjustment == null) throw new ArgumentNullException(nameof(distanceAdjustment));
            if (trackingUpdater == null) throw new ArgumentNullException(nameof(trackingUpdater));
            // The adjustment goes through the tracking updater, so this object is not changed in
            // place.
            return trackingUpdater.Update(this, d => d.DistanceAdjustments, distanceAdjustment);
        }
    }
}
