/*
 * Push notification holding a dog id, a remote message id and a tier id, all unchecked Guids,
 * resolving to the TierChange resource key.
 */
using System;
using AlviVel.Common.Serialisation;

namespace AlviVel.Common.PushNotifications
{
    [TypeQualifierAlias("TierChangeNotification")]
    public sealed class TierChangePushNotification : PushNotification
    {
        public TierChangePushNotification(
            Guid dogId,
            Guid remoteMessageId,
            Guid tierId)
        {
            DogId = dogId;
            RemoteMessageId = remoteMessageId;
            TierId = tierId;
        }

        public Guid DogId { get; }

        public Guid RemoteMessageId { get; }

        public Guid TierId { get; }

        protected override string ResourceKey => "TierChange";
    }
}
