/*
 * Raw form of a push notification: Type holds the alias string and Value the serialised body, both
 * required non-null, and PushNotification.FromData reads them. Keys gives the fixed strings "type"
 * and "value" paired with the two properties.
 */
using System;

namespace AlviVel.Common.PushNotifications
{
    public class PushNotificationData
    {
        public static class Keys
        {
            public const string Type = "type";
            public const string Value = "value";
        }

        private readonly string _type;
        private readonly string _value;

        public PushNotificationData(string type, string value)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            _type = type;
            _value = value;
        }

        public string Type => _type;

        public string Value => _value;
    }
}
