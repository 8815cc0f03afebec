/*
 * Adds the subscriber object to a Subscription's id and property name, so that equality and
 * hashing, which SubscriptionAggregation relies on for its dictionary keys, treat one subscriber
 * watching one property of one object as a single entry.
 */
using System;
using JetBrains.Annotations;
using AlviVel.Common.DataSync;

namespace AlviVel.Sdk.Subscriptions
{
    public partial class ObjectSubscription : Subscription, IEquatable<ObjectSubscription>
    {
        [NotNull]
        private readonly object subscriber;

        [NotNull]
        public object Subscriber => subscriber;

        public bool Equals(ObjectSubscription other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            return base.Equals(other) && Equals(Subscriber, other.Subscriber);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires an exact runtime type match, so a derived instance never equals this one
            // through object.Equals.
            if (obj.GetType() != GetType()) return false;
            return Equals((ObjectSubscription) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (base.GetHashCode() * 397) ^ (Subscriber != null ? Subscriber.GetHashCode() : 0);
            }
        }
    }
}
