/*
 * Factory methods that pair a subscriber object with a dog and one named property, returning an
 * ObjectSubscription for SubscriptionAggregation to store. Every method first rejects a null
 * subscriber or dog, then passes both to the ObjectSubscription constructor with a PropertyName
 * built from a lambda over a domain type. Those names come from Dog, DogBadgesInProgress, Points
 * or DogDistanceAdjustments, so a publisher must use the same type and property for Publish to
 * find the subscription. Where a method has both a Dog and a DogBasic overload, the two bodies are
 * identical.
 */
using System;
using JetBrains.Annotations;
using AlviVel.Common.Basic;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.DataSync;
using AlviVel.Common.DistanceCalculation;

namespace AlviVel.Sdk.Subscriptions
{
    public static class DogSubscription
    {
        [NotNull]
        public static ObjectSubscription BadgesUpdate([NotNull] object subscriber, [NotNull] Dog dog)
        {
            // Both checks run before anything is built, so a null argument throws
            // ArgumentNullException naming that parameter and no subscription is created.
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));
            if (dog == null) throw new ArgumentNullException(nameof(dog));

            return new ObjectSubscription(subscriber, dog, PropertyName.Create<Dog>(d => d.AwardedBadges));
        }

        [NotNull]
        public static ObjectSubscription BadgesUpdate([NotNull] object subscriber, [NotNull] DogBasic dog)
        {
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));
            if (dog == null) throw new ArgumentNullException(nameof(dog));

            // The name is still taken from Dog, not DogBasic, so this overload watches the same
            // AwardedBadges property as the Dog overload above.
            return new ObjectSubscription(subscriber, dog, PropertyName.Create<Dog>(d => d.AwardedBadges));
        }

        [NotNull]
        public static ObjectSubscription WeightUpdate([NotNull] object subscriber, [NotNull] DogBasic dog)
        {
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));
            if (dog == null) throw new ArgumentNullException(nameof(dog));

            return new ObjectSubscription(subscriber, dog, PropertyName.Create<Dog>(d => d.Weight));
        }

        [NotNull]
        public static ObjectSubscription WeightUpdate([NotNull] object subscriber, [NotNull] Dog dog)
        {
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));
            if (dog == null) throw new ArgumentNullException(nameof(dog));

            return new ObjectSubscription(subscriber, dog, PropertyName.Create<Dog>(d => d.Weight));
        }

        [NotNull]
        public static ObjectSubscription BadgesInProgress([NotNull] object subscriber, [NotNull] Dog dog)
        {
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));
            if (dog == null) throw new ArgumentNullException(nameof(dog));

            // The property belongs to DogBadgesInProgress while the object passed is the dog, so
            // progress updates are matched by this DogBadgesInProgress name together with whatever
            // Id the ObjectSubscription takes from the dog.
            return new ObjectSubscription(subscriber, dog, PropertyName.Create<DogBadgesInProgress>(b => b.BadgesInProgress));
        }

        [NotNull]
        public static ObjectSubscription BadgesInProgress([NotNull] object subscriber, [NotNull] DogBasic dog)
        {
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));
            if (dog == null) throw new ArgumentNullException(nameof(dog));

            return new ObjectSubscription(subscriber, dog, PropertyName.Create<DogBadgesInProgress>(b => b.BadgesInProgress));
        }

        [NotNull]
        public static ObjectSubscription PointsTransaction([NotNull] object subscriber, [NotNull] DogBasic dog)
        {
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));
            if (dog == null) throw new ArgumentNullException(nameof(dog));

            // Only a DogBasic overload exists for points, and the name is built on Points, so a
            // publisher must name Points.PointsTransactions to reach it.
            return new ObjectSubscription(subscriber, dog, PropertyName.Create<Points>(p => p.PointsTransactions));
        }

        [NotNull]
        public static ObjectSubscription Membership([NotNull] object subscriber, [NotNull] Dog dog)
        {
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));
            if (dog == null) throw new ArgumentNullException(nameof(dog));

            // The lambda parameter is named p but ranges over Dog, so this watches
            // Dog.MembershipId.
            return new ObjectSubscription(subscriber, dog, PropertyName.Create<Dog>(p => p.MembershipId));
        }

        [NotNull]
        public static ObjectSubscription DogDistanceAdjustment([NotNull] object subscriber, [NotNull] Dog dog)
        {
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));
            if (dog == null) throw new ArgumentNullException(nameof(dog));

            // The adjustments are keyed by the dog's Id, and the name comes from
            // DogDistanceAdjustments, so matching depends on publishing under that type.
            return new ObjectSubscription(subscriber, dog, PropertyName.Create<DogDistanceAdjustments>(a => a.DistanceAdjustments));
        }
    }
}
