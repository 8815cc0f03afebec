/*
 * Serialises EnumLike instances as their integer Index and reads them back with FromIndex, so
 * stored JSON depends on the order in which instances register.
 */
using System;
using Newtonsoft.Json;

namespace AlviVel.Common.Enums
{
    public class EnumLikeJsonConverter<T> : JsonConverter<T> where T : EnumLike<T>
    {
        public override void WriteJson(JsonWriter writer, T value, JsonSerializer serializer)
        {
            if (writer == null) throw new ArgumentNullException(nameof(writer));
            if (value == null) throw new ArgumentNullException(nameof(value));
            if (serializer == null) throw new ArgumentNullException(nameof(serializer));
            
            // Writes the position in the registration list; for example, the third instance
            // created is written as 2.
            writer.WriteValue(value.Index);
        }

        public override T ReadJson(JsonReader reader, Type objectType, T existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader == null) throw new ArgumentNullException(nameof(reader));
            if (objectType == null) throw new ArgumentNullException(nameof(objectType));
            if (serializer == null) throw new ArgumentNullException(nameof(serializer));
            
            // An integer outside the registered range makes the list indexer throw.
            return EnumLike<T>.FromIndex(serializer.Deserialize<int>(reader));
        }
    }
}
