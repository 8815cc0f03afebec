/*
 * Remote message payload naming a dog and a tier by Guid, registered under the TierChange type
 * qualifier alias.
 */
using System;
using AlviVel.Common.Serialisation;

namespace AlviVel.Common.RemoteMessaging.Data
{
    [TypeQualifierAlias("TierChange")]
    public class TierChangeRemoteMessageData : RemoteMessageData
    {
        public TierChangeRemoteMessageData(Guid dogId, Guid tierId)
        {
            DogId = dogId;
            TierId = tierId;
        }

        public Guid DogId { get; }

        public Guid TierId { get; }
    }
}
