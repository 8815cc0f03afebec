/*
 * Base for push notifications: each subclass supplies a ResourceKey that becomes part of a
 * ResourceIdentifier under NotificationResources. FromData turns received type and value strings
 * back into a concrete notification.
 */
using System;
using Newtonsoft.Json;
using AlviVel.Common.Localisation;
using AlviVel.Common.Localisation.Resources;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Support.Naming;
using AlviVel.Maybe;

namespace AlviVel.Common.PushNotifications
{
    public abstract class PushNotification
    {
        protected abstract string ResourceKey { get; }

        /// <summary>
        /// Computed from the subclass key on each read and left out of JSON.
        /// </summary>
        [JsonIgnore]
        public ResourceIdentifier ResourceIdentifier =>
            new ResourceIdentifier(
                new IdentifierString(nameof(NotificationResources)),
                new IdentifierString(ResourceKey));

        public static Maybe<PushNotification> FromData(PushNotificationData data, IDeserialise deserialiser)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            if (deserialiser == null)
            {
                throw new ArgumentNullException(nameof(deserialiser));
            }

            // An alias not listed in PushNotificationTypeAliases gives Nothing, which the query
            // carries through without deserialising; a listed alias has Value deserialised as that
            // type.
            return from type in PushNotificationTypeAliases.AliasToType(data.Type)
                select (PushNotification) deserialiser.Deserialise(data.Value, type);
        }
    }
}
