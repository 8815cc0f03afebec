/*
 * Declares the older per-type data contract that DomainSdkPart replaces. A non-generic base
 * handles change subscriptions, and a generic form, limited to DomainObject types, creates, reads,
 * updates and queries time series. Each data call returns its value wrapped in a Result.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reactive;
using System.Threading.Tasks;
using AlviVel.Common.Collections;
using AlviVel.Common.Domain;
using AlviVel.Common.Evolution;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.UpdateTracking;
using AlviVel.Sdk.Subscriptions;

namespace AlviVel.Sdk.Parts.Deprecated
{
    [Obsolete("Use DomainSdkPart.")]
    public interface IValvoLiodkPart
    {
        IObservable<Subscription> Subscribe(ObjectSubscription subscription);
        void Unsubscribe(object subscriber);
    }

    [Obsolete("Use DomainSdkPart.")]
    public interface IValvoLiodkPart<T> : IValvoLiodkPart where T : DomainObject
    {
        Task<Result<T>> Create(IBuilder<T> builder);
        Task<Result<List<T>>> Get();
        Task<Result<T>> Get(Guid id);
        /// <summary>
        /// The update operation receives the current object and a TrackingUpdater and builds its
        /// own Result; options default to None.
        /// </summary>
        Task<Result<Update<T>>> Update(T initial,  Func<T, TrackingUpdater, Result<Update<T>>> updateOperation, UpdateOptions updateOptions = UpdateOptions.None);
        
        /// <summary>
        /// The member expression picks which property's occurrences within the range are returned.
        /// </summary>
        Task<Result<TimeSeries<TRes, Occurrence<TRes>>>> Get<TRes>(T domain,
            Expression<Func<T, TRes>> member, UtcTimeRange range);

        [Obsolete]
        Task<Result> DeleteRange<TOccurrence>(T domain, Expression<Func<Dog, TOccurrence>> member,
            IEnumerable<IOccurrence<TOccurrence>> occurrences);
    }
}
