/*
 * Builds Occurrence values, each a time paired with a value, for tests of synced data. Most groups
 * come as a pair: a method taking an explicit UtcTime, and a Now form that passes
 * UtcTimeFactory.Now into it. This way fixed-time and current-time occurrences are constructed the
 * same way. The stored values come from the domain factories, such as ten kilos of weight or the
 * insurance affiliation.
 */
using System;
using AlviVel.Common.DataGeneration.Factories.Domain;
using AlviVel.Common.DataGeneration.Factories.Domain.Life;
using AlviVel.Common.DataGeneration.Factories.Support;
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.Domain.Fetching;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Domain.Life.PointsTransactions;
using AlviVel.Common.DistanceCalculation;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.DataGeneration.Factories.DataSync
{
    public static class OccurrenceFactory
    {
        #region Construct Occurrence
        
        /// <summary>
        /// Generic entry point: Now delegates to At with the current time, so any value type can be
        /// wrapped without a dedicated factory member.
        /// </summary>
        public static Occurrence<T> Now<T>(T any)
            => At(UtcTimeFactory.Now, any);

        public static Occurrence<T> At<T>(UtcTime occurrenceTime, T any)
            => new Occurrence<T>(occurrenceTime, any);
        
        #endregion
        
        #region Weight

        /// <summary>
        /// A getter, so the current time is read again on every access and two reads can differ.
        /// </summary>
        public static Occurrence<Weight> WeightNow
            => Weight(UtcTimeFactory.Now);

        public static Occurrence<Weight> Weight(UtcTime time)
            => new Occurrence<Weight>(time, WeightFactory.TenKilos);
        
        #endregion
        
        #region Affiliation

        public static Occurrence<Affiliation> InsurerAffiliationNow
            => InsurerAffiliation(UtcTimeFactory.Now);

        public static Occurrence<Affiliation> InsurerAffiliation(UtcTime time)
            => new Occurrence<Affiliation>(time, AffiliationFactory.Insurance);
        
        #endregion
        
        #region Fetch

        /// <summary>
        /// Fetch has only a fixed-time form, so callers always choose the time.
        /// </summary>
        public static Occurrence<Fetch> Fetch(UtcTime time)
            => new Occurrence<Fetch>(time, FetchFactory.Default);
        
        #endregion
        
        #region DistanceAdjustment

        /// <summary>
        /// Delegates to GetSingleDistanceAdjustment, so the value is always an increase of 10 at
        /// the current time.
        /// </summary>
        public static Occurrence<DistanceAdjustment> SingleDistanceAdjustmentNow
            => GetSingleDistanceAdjustment(UtcTimeFactory.Now);

        /// <summary>
        /// Wraps a caller-supplied adjustment at the current time through DistanceAdjustement,
        /// which takes the time explicitly.
        /// </summary>
        public static Occurrence<DistanceAdjustment> DistanceAdjustmentNow(DistanceAdjustment adjustment)
            => DistanceAdjustement(UtcTimeFactory.Now, adjustment);

        public static Occurrence<DistanceAdjustment> DistanceAdjustement(UtcTime time, DistanceAdjustment adjustment)
            => new Occurrence<DistanceAdjustment>(time, adjustment);

        public static Occurrence<DistanceAdjustment> GetSingleDistanceAdjustment(UtcTime time)
            => new Occurrence<DistanceAdjustment>(time, DistanceAdjustment.Increase(10));
        
        #endregion
        
        #region PointsTransaction

        /// <summary>
        /// Passes the current time into the PointsTransaction method below.
        /// </summary>
        public static Occurrence<PointsTransaction> PointsTransactionNow(Guid membershipId)
            => PointsTransaction(membershipId, UtcTimeFactory.Now);

        /// <summary>
        /// The value is always PointsTransactionFactory.OneHundredPoints for the membership; only the time changes.
        /// </summary>
        public static Occurrence<PointsTransaction> PointsTransaction(Guid membershipId, UtcTime time)
            => new Occurrence<PointsTransaction>(time, PointsTransactionFactory.OneHundredPoints(membershipId));
        
        #endregion
    }
}
