/*
 * Push notification holding a dog id and a remote message id, resolving to the LostContact
 * resource key; neither Guid is checked.
 */
using System;
using AlviVel.Common.Serialisation;

namespace AlviVel.Common.PushNotifications
{
    [TypeQualifierAlias("LostContactPushNotification")]
    public sealed class LostContactPushNotification : PushNotification
    {
        public LostContactPushNotification(
            Guid dogId,
            Guid remoteMessageId)
        {
            DogId = dogId;
            RemoteMessageId = remoteMessageId;
        }

        public Guid DogId { get; }

        public Guid RemoteMessageId { get; }

        protected override string ResourceKey => "LostContact";
    }
}
