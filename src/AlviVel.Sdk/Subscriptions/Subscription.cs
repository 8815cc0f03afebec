/*
 * Base for subscriptions: an immutable pair of a Guid id and a PropertyName, with value equality
 * over both fields so that subscriptions can be compared and hashed by what they watch.
 */
using System;
using JetBrains.Annotations;
using AlviVel.Common.DataSync;

namespace AlviVel.Sdk.Subscriptions
{
    public abstract class Subscription : IEquatable<Subscription>
    {
        [NotNull]
        private readonly PropertyName propertyName;

        protected Subscription(Guid id, [NotNull] PropertyName propertyName)
        {
            Id = id;
            this.propertyName = propertyName;
        }

        public Guid Id { get; }

        [NotNull]
        public PropertyName PropertyName => propertyName;

        public bool Equals(Subscription other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            return Id.Equals(other.Id) && Equals(PropertyName, other.PropertyName);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Types must match exactly before any fields are compared, so an ObjectSubscription
            // and an AggregationPublishable with the same id and name are unequal here.
            return obj.GetType() == GetType() && Equals((Subscription) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (Id.GetHashCode() * 397) ^ (PropertyName != null ? PropertyName.GetHashCode() : 0);
            }
        }
    }
}
