/*
 * Json.NET converter that writes a System.Version as a single string, such as "1.2.3", and reads
 * it back with Version.Parse.
 */
using Newtonsoft.Json;
using System;

namespace AlviVel.Common.Serialisation
{
    public class VersionSingleStringJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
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

            // Version.ToString prints only the components that were set, so 1.2 is written as
            // "1.2" and parses back to the same two-part version.
            writer.WriteValue(((Version)value).ToString());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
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

            // A JSON null gives a null reader.Value, which Version.Parse rejects with
            // ArgumentNullException; a non-string token fails the string cast. existingValue is
            // ignored.
            return Version.Parse((string)reader.Value) ?? throw new InvalidOperationException();
        }

        public override bool CanConvert(Type objectType)
        {
            if (objectType is null)
            {
                throw new ArgumentNullException(nameof(objectType));
            }

            // Claims every type, so if it were registered globally it would be applied to values
            // that are not Version; it belongs only where a Version is serialised.
            return true;
        }
    }
}
