/*
 * Writes a badge to JSON as an object holding only its Id and, on reading, resolves that Id
 * against the built-in badge list from HardCodedBadgeSequences, falling back to a
 * DeserialisedUnrecognisedBadge that keeps the Id.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlviVel.Common.Domain.Badges
{
    public class BadgeJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            if (serializer == null)
            {
                throw new ArgumentNullException(nameof(serializer));
            }

            // Only Id is written, so text, animation and target must come back from the hard-coded
            // list when read.
            Badge badge = (Badge)value;
            new JObject {
                {"Id", badge.Id }
            }.WriteTo(writer);
        }
        
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            if (objectType == null)
            {
                throw new ArgumentNullException(nameof(objectType));
            }

            if (serializer == null)
            {
                throw new ArgumentNullException(nameof(serializer));
            }

            JToken o = JObject.ReadFrom(reader);
            // SingleOrDefault throws if two listed badges share the Id; the Id token is converted
            // to a Guid once per badge examined, and input without an Id property readable as a
            // Guid fails.
            return HardCodedBadgeSequences.AllBadges().SingleOrDefault(b => b.Id == o["Id"].ToObject<Guid>()) ?? (object)new DeserialisedUnrecognisedBadge(o["Id"].ToObject<Guid>()) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.Object AlviVel.Common.Domain.Badges.BadgeJsonConverter::ReadJson(Newtonsoft.Json.JsonReader,System.Type,System.Object,Newtonsoft.Json.JsonSerializer)' is null.");
        }

        public override bool CanConvert(Type objectType)
        {
            if (objectType == null)
            {
                throw new ArgumentNullException(nameof(objectType));
            }

            // Matches exactly Badge, not derived types.
            return (objectType == typeof(Badge));
        }
    }
}
