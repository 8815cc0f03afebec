/*
 * Base class for SDK parts that lets callers subscribe to object changes and later unsubscribe.
 * Each instance holds its own SubscriptionAggregation, and Subscribe and Unsubscribe pass straight
 * through to it.
 */
using NullGuard;
using AlviVel.Sdk.Parts.Deprecated;
using AlviVel.Sdk.Subscriptions;
using System;
using System.Reactive.Disposables;

namespace AlviVel.Sdk.Parts
{
    /// <summary>
    /// The part of the SDK
    ///
    /// Represents a sub-system within the overall Sdk
    /// </summary>
    public abstract class SdkPart :
        IValvoLiodkPart
    {
        protected SdkPart()
        {
        }

        /// <summary>
        /// Created per instance, so subscriptions made through one part are never seen by another.
        /// </summary>
        protected readonly SubscriptionAggregation SubscriptionAggregation = new SubscriptionAggregation();

        /// <inheritdoc />
        public IObservable<Subscription> Subscribe(ObjectSubscription subscription)
            => SubscriptionAggregation.Subscribe(subscription) ??
               throw new InvalidOperationException("[NullGuard] Return value of method 'System.IObservable`1<AlviVel.Sdk.Subscriptions.Subscription> AlviVel.Sdk.Parts.SdkPart::Subscribe(AlviVel.Sdk.Subscriptions.ObjectSubscription)' is null.");
        /// <summary>
        /// Removal is keyed by the subscriber object, not by the subscription that was registered.
        /// </summary>
        public void Unsubscribe(object subscriber)
            => SubscriptionAggregation.Unsubscribe(subscriber);

    }
}
