/*
 * Stores an OSPlatform as a bare JSON string of its name and rebuilds it with OSPlatform.Create
 * when reading, so a platform written here reads back as one with the same name.
 */
using System;
using System.Runtime.InteropServices;

using Newtonsoft.Json;

namespace AlviVel.Common.Serialisation
{
    public class OSPlatformJsonConverter: JsonConverter<OSPlatform>
    {
        public override void WriteJson(JsonWriter writer, OSPlatform value, JsonSerializer serializer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            if (serializer == null)
            {
                throw new ArgumentNullException(nameof(serializer));
            }

            // OSPlatform.ToString returns the platform's name, for example "LINUX" for
            // OSPlatform.Linux.
            writer.WriteValue(value.ToString());
        }

        public override OSPlatform ReadJson(JsonReader reader, Type objectType, OSPlatform existingValue,
                                            bool hasExistingValue, JsonSerializer serializer)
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

            // reader.Value is the current token's raw value, and Create rejects an empty name, so
            // an empty JSON string fails here.
            return OSPlatform.Create(reader.Value.ToString());
        }
    }
}
