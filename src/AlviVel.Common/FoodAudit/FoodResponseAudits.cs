/*
 * Domain object that owns the food response audit series for one id. It carries created and
 * modified timestamps. New entries go through TrackingUpdater, not straight into the series.
 */
using System;
using AlviVel.Common.Domain;
using AlviVel.Common.Serialisation;
using AlviVel.Common.UpdateTracking;

namespace AlviVel.Common.FoodAudit
{
    [Serializable]
    [TypeQualifierAlias("FoodResponseAudits")]
    public class FoodResponseAudits : DomainObject
    {
        private FoodResponseAuditSeries _foodResponseAudits;

        /// <summary>
        /// Null timestamps are rejected by throw expressions inside the base call, so the
        /// DomainObject constructor never receives them.
        /// </summary>
        public FoodResponseAudits(Guid id, Interfaces.Timestamp.ITraceableTimestamp created, Interfaces.Timestamp.ITraceableTimestamp modified)
            : base(id, created ?? throw new ArgumentNullException(nameof(created)), modified ?? throw new ArgumentNullException(nameof(modified)))
        {
        }

        /// <summary>
        /// Stays null until first assigned; the setter rejects null.
        /// </summary>
        public virtual FoodResponseAuditSeries FoodResponses
        {
            get => _foodResponseAudits;
            set => _foodResponseAudits = value ?? throw new ArgumentNullException(nameof(value));
        }

        /// <summary>
        /// Passes the entry, this object and the FoodResponses selector to the updater, which
        /// builds and returns the Update.
        /// </summary>
        public Update<FoodResponseAudits> Add(FoodResponseAudit foodResponse, TrackingUpdater trackingUpdater)
        {
            return trackingUpdater.Update<FoodResponseAudits, FoodResponseAudit, FoodResponseAuditSeries>(this,
                m => m.FoodResponses, foodResponse);
        }
    }
}
