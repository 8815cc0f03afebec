using System;
using Newtonsoft.Json;

namespace AlviVel.Common.Time
{
    /// <summary>
    /// UTC times are written to JSON as a nullable DateTime. A JSON null reads as UtcTime.Undefined.
    /// </summary>
    public class UtcTimeSerializer : JsonConverter
    {
        private readonly Type _type = typeof(UtcTime);

        public override bool CanConvert(Type objectType)
        {
            return objectType == _type;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            if (!CanConvert(objectType))
            {
                throw new JsonSerializationException();
            }
            var utcTime = UtcTime.Undefined;
            var nullableDateTime = serializer.Deserialize<DateTime?>(reader);
            if (nullableDateTime.HasValue)
            {
                // Text with an offset is read as a local DateTime, so it is moved back to UTC
                // before being labelled UTC.
                var dateTime = nullableDateTime.Value;
                utcTime = TimeConvert.ToUtcTime(dateTime.Kind == DateTimeKind.Local ? dateTime.ToUniversalTime() : dateTime);
            }
            return utcTime;
        }

        public override bool CanWrite => true;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var utcTime = value as UtcTime;
            serializer.Serialize(writer, utcTime?.UtcDateTime);
        }
    }
}
