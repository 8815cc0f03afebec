/*
 * Json.NET converter that writes a WrappedEnum<T> as its integer Index and reads it back by
 * building a new WrappedEnum<T> from that number.
 */
using Newtonsoft.Json;
using AlviVel.Common.Support;
using System;

namespace AlviVel.Common.Serialisation
{
    public class WrappedEnumJsonConverter<T> : JsonConverter<WrappedEnum<T>> where T : struct, Enum
    {
        public override void WriteJson(JsonWriter writer, WrappedEnum<T> value,
            JsonSerializer serializer)
        {
            if (writer is null)
            {
                throw new ArgumentNullException(nameof(writer));
            }
            if (value is null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            if (serializer is null)
            {
                throw new ArgumentNullException(nameof(serializer));
            }

            // Only Index is written, so the JSON holds a bare number with no member name.
            writer.WriteValue(value.Index);
        }

        public override WrappedEnum<T> ReadJson(JsonReader reader, Type objectType,
            WrappedEnum<T> existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader is null)
            {
                throw new ArgumentNullException(nameof(reader));
            }
            if (objectType is null)
            {
                throw new ArgumentNullException(nameof(objectType));
            }
            if (serializer is null)
            {
                throw new ArgumentNullException(nameof(serializer));
            }

            // Convert.ToInt32 accepts the long that Json.NET reads for integers, and also numeric
            // strings. A JSON null becomes 0, and values outside the int range throw
            // OverflowException. existingValue is ignored, so a new instance is always returned.
            return new WrappedEnum<T>(Convert.ToInt32(reader.Value));
        }

        public override bool CanRead => true;
        public override bool CanWrite => true;
    }
}
