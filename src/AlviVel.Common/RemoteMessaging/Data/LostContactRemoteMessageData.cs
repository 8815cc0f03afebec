/*
 * Immutable remote-message payload holding one dog id; its serialised type name is the alias
 * "LostContact".
 */
using AlviVel.Common.Serialisation;
using System;

namespace AlviVel.Common.RemoteMessaging.Data
{
    [TypeQualifierAlias("LostContact")]
    public class LostContactRemoteMessageData : RemoteMessageData
    {
        public LostContactRemoteMessageData(Guid dogId)
        {
            DogId = dogId;
        }

        public Guid DogId { get; }
    }
}
