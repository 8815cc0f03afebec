/*
 * Converts an Affiliate to and from JSON, writing only its Id and resolving that Id on read
 * against HardcodedAffiliates.All. If no hardcoded affiliate has the Id, it returns a
 * DeserialisedUnrecognisedAffiliate carrying the Id, so reading an unknown Id does not fail.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlviVel.Common.Domain.Life
{
    public class AffiliateJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            NullGuard.NotNull(writer, nameof(writer));
            NullGuard.NotNull(value, nameof(value));
            NullGuard.NotNull(serializer, nameof(serializer));
            
            var affiliation = (Affiliate)value;

            var jObject = new JObject
            {
                ["Id"] = affiliation.Id,
            };
            
            jObject.WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            NullGuard.NotNull(reader, nameof(reader));
            NullGuard.NotNull(objectType, nameof(objectType));
            NullGuard.NotNull(serializer, nameof(serializer));

            var jToken = JToken.ReadFrom(reader);

            // A token without an Id property gives null here, so the ToObject call fails rather
            // than producing Guid.Empty.
            var id = jToken[nameof(Affiliate.Id)].ToObject<Guid>();

            // SingleOrDefault throws if two hardcoded affiliates share the Id.
            return HardcodedAffiliates.All.SingleOrDefault(a => a.Id == id) 
                   ?? new DeserialisedUnrecognisedAffiliate(id);
        }

        public override bool CanConvert(Type objectType)
        {
            NullGuard.NotNull(objectType, nameof(objectType));

            // This is an exact type match, so subclasses such as DeserialisedUnrecognisedAffiliate
            // do not match this check.
            return objectType == typeof(Affiliate);
        }
    }
}
