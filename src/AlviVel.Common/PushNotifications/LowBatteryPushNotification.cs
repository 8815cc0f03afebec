/*
 * Push notification holding a dog id, a remote message id and a battery level as a double,
 * resolving to the LowBattery resource key. None of the values is checked, so any double,
 * including NaN or a negative, is kept.
 */
using System;
using AlviVel.Common.Serialisation;

namespace AlviVel.Common.PushNotifications
{
    [TypeQualifierAlias("LowBatteryPushNotification")]
    public sealed class LowBatteryPushNotification : PushNotification
    {
        public LowBatteryPushNotification(
            Guid dogId,
            Guid remoteMessageId,
            double lowBatteryLevel)
        {
            DogId = dogId;
            RemoteMessageId = remoteMessageId;
            LowBatteryLevel = lowBatteryLevel;
        }

        public Guid DogId { get; }

        public Guid RemoteMessageId { get; }
        
        public double LowBatteryLevel { get; }

        protected override string ResourceKey => "LowBattery";
    }
}
