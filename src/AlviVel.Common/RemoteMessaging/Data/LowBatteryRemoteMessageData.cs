/*
 * Immutable remote-message payload holding a dog id and a battery level; its serialised type name
 * is the alias "LowBattery".
 */
using AlviVel.Common.Serialisation;
using System;

namespace AlviVel.Common.RemoteMessaging.Data
{
    [TypeQualifierAlias("LowBattery")]
    public class LowBatteryRemoteMessageData : RemoteMessageData
    {
        public LowBatteryRemoteMessageData(Guid dogId, double lowBatteryLevel)
        {
            DogId = dogId;
            LowBatteryLevel = lowBatteryLevel;
        }

        public Guid DogId { get; }

        public double LowBatteryLevel { get; }
    }
}
