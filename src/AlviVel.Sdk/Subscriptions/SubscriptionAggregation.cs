/*
 * Keeps one Rx subject per distinct ObjectSubscription in a static concurrent dictionary shared by
 * every instance, so subscribers and publishers meet there even when they hold different
 * SubscriptionAggregation objects. Publish pushes to each subject whose key matches the id and
 * property name, and the Unsubscribe overloads remove entries by subscriber, by id or singly,
 * after which publishes no longer reach the removed subjects.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using JetBrains.Annotations;
using AlviVel.Common.Domain;
using AlviVel.Common.DataSync;
using AlviVel.Common.Shared.Extensions;

namespace AlviVel.Sdk.Subscriptions
{
    public class SubscriptionAggregation : IObjectSubscription, IPublisher
    {
        private static readonly ConcurrentDictionary<ObjectSubscription, ISubject<Subscription>> Subscriptions = new ConcurrentDictionary<ObjectSubscription, ISubject<Subscription>>();

        public IObservable<Subscription> Subscribe([NotNull] ObjectSubscription subscription)
        {
            if (subscription == null) throw new ArgumentNullException(nameof(subscription));

            // Equal subscriptions share one subject through GetOrAdd, and AsObservable hides the
            // subject so callers cannot push values into it.
            return Subscriptions.GetOrAdd(subscription, t => new Subject<Subscription>()).AsObservable();
        }

        public void Publish([NotNull] DomainObject domainObject, [NotNull] PropertyName propertyName)
        {
            if (domainObject == null) throw new ArgumentNullException(nameof(domainObject));
            if (propertyName == null) throw new ArgumentNullException(nameof(propertyName));

            Publish(domainObject.Id, propertyName);
        }

        public void Publish(Guid id, [NotNull] PropertyName propertyName)
        {
            if (propertyName == null) throw new ArgumentNullException(nameof(propertyName));

            // The subscriber is ignored when matching, so two subscribers watching the same
            // property of one object each get a fresh AggregationPublishable carrying the
            // published id and name.
            foreach (var o in Subscriptions
                              .Where(kvp => kvp.Key.Id == id && propertyName.Equals(kvp.Key.PropertyName))
                              .Select(kvp => kvp.Value))
                o.OnNext(new AggregationPublishable(id, propertyName));
        }

        public void Unsubscribe(object subscriber)
        {
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));

            // Here == on object compares references, while the dictionary key compares subscribers
            // with Equals.
            var subscriptionsToUnsubscribe = Subscriptions.Where(s => s.Key.Subscriber == subscriber).Select(kvp => kvp.Key);

            UnsubscribeInner(subscriptionsToUnsubscribe);
        }

        public void Unsubscribe(Guid domainId)
        {
            var subscriptionsToUnsubscribe = Subscriptions.Where(s => s.Key.Id == domainId).Select(kvp => kvp.Key);

            UnsubscribeInner(subscriptionsToUnsubscribe);
        }

        public void Unsubscribe([NotNull] ObjectSubscription subscription)
        {
            if (subscription == null) throw new ArgumentNullException(nameof(subscription));

            UnsubscribeInner(subscription.ToSingleItemEnumerable());
        }

        public int SubscriptionsCount([NotNull] object subscriber)
        {
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));

            return Subscriptions.Keys.Count(k => k.Subscriber == subscriber);
        }

        private void UnsubscribeInner([NotNull] IEnumerable<ObjectSubscription> subscriptions)
        {
            // The incoming queries are lazy and still read the dictionary while TryRemove runs.
            // ConcurrentDictionary allows enumeration during such changes, and a key that is
            // already gone just makes TryRemove return false.
            foreach (var subscription in subscriptions) Subscriptions.TryRemove(subscription, out _);
        }

        private class AggregationPublishable : Subscription
        {
            public AggregationPublishable(Guid id, [NotNull] PropertyName propertyName) : base(id, propertyName) { }
        }
    }
}
