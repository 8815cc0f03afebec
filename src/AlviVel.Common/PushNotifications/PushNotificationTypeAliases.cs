/*
 * Two-way lookup between push notification types and their alias strings, with the reverse
 * dictionary built from the forward one. AliasToType returns Nothing for an unknown alias, whereas
 * TypeToAlias throws KeyNotFoundException for an unlisted type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Maybe;

namespace AlviVel.Common.PushNotifications
{
    public static class PushNotificationTypeAliases
    {
        private static readonly Dictionary<Type, string> TypesToAliases = new Dictionary<Type, string>
        {
            {typeof(FetchNudgePushNotification), "FetchNudge"},
            {typeof(TierChangePushNotification), "TierChange"},
            {typeof(LowBatteryPushNotification), "LowBattery"},
            {typeof(LostContactPushNotification), "LostContact"}
        };

        /// <summary>
        /// Must stay declared after TypesToAliases, since static initialisers run in textual order;
        /// ToDictionary also throws if two types share an alias.
        /// </summary>
        private static readonly Dictionary<string, Type> AliasesToTypes = TypesToAliases
            .ToDictionary(pair => pair.Value, pair => pair.Key);

        public static Maybe<Type> AliasToType(string alias)
        {
            if (alias == null)
            {
                throw new ArgumentNullException(nameof(alias));
            }

            if (!AliasesToTypes.TryGetValue(alias, out var type))
            {
                return Maybe<Type>.Nothing;
            }

            return MaybeConversions.ToMaybe(type);
        }

        public static string TypeToAlias(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            return TypesToAliases[type];
        }
    }
}
