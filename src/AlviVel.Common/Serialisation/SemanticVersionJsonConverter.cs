/*
 * Stores a SemanticVersion as a JSON string of its ToString form and parses that string back when
 * reading. CanConvert accepts every non-null type, so the values it handles are set only by where
 * the converter is attached.
 */
using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

using SemVersion;

namespace AlviVel.Common.Serialisation
{
    public class SemanticVersionJsonConverter : JsonConverter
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

            // The cast requires value to be a SemanticVersion; any other type throws
            // InvalidCastException.
            var version = (SemanticVersion) value;

            writer.WriteValue(version.ToString());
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

            // reader.Value is cast to string before parsing, so a numeric token throws
            // InvalidCastException at the cast.
            return SemanticVersion.Parse((string) reader.Value) ?? throw new InvalidOperationException()  ;
        }

        public override bool CanConvert(Type objectType)
        {
            if (objectType == null)
            {
                throw new ArgumentNullException(nameof(objectType));
            }

            return true;
        }
    }
}
