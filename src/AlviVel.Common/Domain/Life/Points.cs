/*
 * Holds a dog's points: a PointsSeries of transactions identified by the dog's Guid, plus created
 * and modified timestamps, a time source and a TrackingUpdater that every copy it makes reuses.
 * Totals are computed on each read from the series' effective transactions. Changes do not touch
 * this instance: WithUpdatesPointsSeries returns a new Points with a fresh server-stamped modified
 * time, and AddPointsTransaction hands the change to the TrackingUpdater and returns its Update
 * result.
 */
using System.Linq;
using AlviVel.Common.DataSync;
using AlviVel.Common.Domain.Life.PointsTransactions;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared;
using AlviVel.Common.Timestamp;
using AlviVel.Common.UpdateTracking;
using AlviVel.Common.Time;

namespace AlviVel.Common.Domain.Life
{
    [TypeQualifierAlias("Points")]
    public partial class Points : ISyncable, IIdentifiable
    {
        /// <summary>
        /// Source of the current UTC time for new modified stamps; carried into every copy.
        /// </summary>
        private readonly ITimeNow _timeNow;
        private readonly TrackingUpdater _updater;

        private readonly PointsSeries _pointsSeries;

        /// <summary>
        /// Not readonly so that the internal Modified setter can replace it.
        /// </summary>
        private ITraceableTimestamp _modified;
        private readonly ITraceableTimestamp _created;

        /// <summary>
        /// All construction funnels here and no argument is checked at this level, so each public
        /// constructor does its own null checks.
        /// </summary>
        private Points(System.Guid dogId, ITraceableTimestamp created, ITraceableTimestamp modified, PointsSeries pointsSeries, ITimeNow timeNow, TrackingUpdater updater)
        {
            Id = dogId;
            _created = created;
            Modified = modified;
            _pointsSeries = pointsSeries;
            _timeNow = timeNow;
            _updater = updater;
        }

        /// <summary>
        /// Takes the dog's typed id and stores its Guid; only dogId is null-checked here, and the
        /// other arguments pass through unchecked.
        /// </summary>
        public Points(Identification.Id<Dog> dogId, ITraceableTimestamp created, ITraceableTimestamp modified, PointsSeries pointsSeries, ITimeNow timeNow, TrackingUpdater updater)
            : this((dogId ?? throw new System.ArgumentNullException(nameof(dogId))).AsGuid, created, modified, pointsSeries, timeNow, updater)
        {
        }

        /// <summary>
        /// Keyed by the dog, with the dog's own created and modified timestamps.
        /// </summary>
        public Points(Dog dog, PointsSeries series, ITimeNow timeNow, TrackingUpdater trackingUpdater)
            : this(
                (dog ?? throw new System.ArgumentNullException(nameof(dog))).Id,
                dog.Created,
                dog.Modified,
                series ?? throw new System.ArgumentNullException(nameof(series)),
                timeNow ?? throw new System.ArgumentNullException(nameof(timeNow)),
                trackingUpdater ?? throw new System.ArgumentNullException(nameof(trackingUpdater)))
        {
        }

        /// <summary>
        /// Copy-on-write: keeps Id and Created, stamps Modified with ApplicationComponent.Server at
        /// the current UTC time, and reuses the time source and updater, leaving the existing
        /// instance as it was.
        /// </summary>
        public Points WithUpdatesPointsSeries(PointsSeries pointsSeries)
        {
            if (pointsSeries == null)
            {
                throw new System.ArgumentNullException("pointsSeries", "[NullGuard] pointsSeries is null.");
            }
            return new Points(
                Id, 
                Created, 
                new TraceableTimestamp(ApplicationComponent.Server, _timeNow.UtcNow),
                pointsSeries,
                _timeNow,
                _updater) ?? throw new System.InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Domain.Life.Points AlviVel.Common.Domain.Life.Points::WithUpdatesPointsSeries(AlviVel.Common.Domain.Life.PointsTransactions.PointsSeries)' is null.");
        }

        /// <summary>
        /// Starts with an empty PointsSeries, so TotalPoints and Balance are both 0 until
        /// transactions are added; the timestamps come from the dog.
        /// </summary>
        public static Points EmptyPointsForDog(Dog dog, ITimeNow timeNow, TrackingUpdater updater)
        {
            if (dog == null)
            {
                throw new System.ArgumentNullException("dog", "[NullGuard] dog is null.");
            }
            if (timeNow == null)
            {
                throw new System.ArgumentNullException("timeNow", "[NullGuard] timeNow is null.");
            }
            if (updater == null)
            {
                throw new System.ArgumentNullException("updater", "[NullGuard] updater is null.");
            }
            return new Points(dog, new PointsSeries(), timeNow, updater) ?? throw new System.InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Domain.Life.Points AlviVel.Common.Domain.Life.Points::EmptyPointsForDog(AlviVel.Common.Domain.Dog,AlviVel.Common.Time.ITimeNow,AlviVel.Common.UpdateTracking.TrackingUpdater)' is null.");
        }

        public System.Guid Id { get; }

        /// <summary>
        /// Sums only the effective transactions flagged IncludedInTotal. Example: effective amounts
        /// +10 (included) and -4 (not included) give TotalPoints 10, while Balance is 6.
        /// </summary>
        public int TotalPoints => PointsTransactions.EffectivePointsTransactions().Where(o => o.Value.IncludedInTotal).Sum(pt => pt.Value.Amount);

        /// <summary>
        /// Sums every effective transaction regardless of IncludedInTotal, so it can differ from
        /// TotalPoints as in the example above.
        /// </summary>
        public int Balance => PointsTransactions.EffectivePointsTransactions().Sum(pt => pt.Value.Amount);

        public PointsSeries PointsTransactions => _pointsSeries ?? throw new System.InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Domain.Life.PointsTransactions.PointsSeries AlviVel.Common.Domain.Life.Points::PointsTransactions()' is null.");

        /// <summary>
        /// Passes this instance, a selector for the PointsTransactions property and the transaction
        /// to the updater; _pointsSeries itself is not modified here.
        /// </summary>
        public Update<Points> AddPointsTransaction(PointsTransaction transaction)
        {
            if (transaction == null)
            {
                throw new System.ArgumentNullException("transaction", "[NullGuard] transaction is null.");
            }
            return _updater.Update(this, p => p.PointsTransactions, transaction) ?? throw new System.InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.UpdateTracking.Update`1<AlviVel.Common.Domain.Life.Points> AlviVel.Common.Domain.Life.Points::AddPointsTransaction(AlviVel.Common.Domain.Life.PointsTransactions.PointsTransaction)' is null.");
        }

        public ITraceableTimestamp Modified
        {
            get
            {
                return _modified ?? throw new System.InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Interfaces.Timestamp.ITraceableTimestamp AlviVel.Common.Domain.Life.Points::Modified()' is null.");
            }
            // Internal, so only this assembly can restamp a Points after construction.
            internal set
            {
                this._modified = value;
            }
        }

        public ITraceableTimestamp Created => _created ?? throw new System.InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Interfaces.Timestamp.ITraceableTimestamp AlviVel.Common.Domain.Life.Points::Created()' is null.");
    }
}
