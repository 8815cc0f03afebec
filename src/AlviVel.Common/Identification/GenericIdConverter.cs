/*
 * JSON conversion for typed ids: an Id<T> is written as its bare Guid value, and a Guid is read
 * back into an Id<T>. The non-generic converter accepts any closed Id<> type. It creates the
 * matching generic converter through reflection and hands each call over to it.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlviVel.Common.Identification
{
    public class GenericIdConverter<T> : JsonConverter<Id<T>>
    {
        public override void WriteJson(JsonWriter writer, Id<T> value, JsonSerializer serializer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            // Casting to object makes this a plain reference check, so Id<T>'s overloaded ==
            // operator is not invoked.
            if ((object)value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            if (serializer == null)
            {
                throw new ArgumentNullException(nameof(serializer));
            }

            // Only the Guid is written, so the JSON holds no trace of T; the reader supplies T
            // from the requested type.
            writer.WriteValue(value.AsGuid);
        }

        public override Id<T> ReadJson(JsonReader reader, Type objectType, Id<T> existingValue, bool hasExistingValue,
            JsonSerializer serializer)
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

            // Reads the whole current token and converts it to a Guid, for example a JSON string
            // holding a Guid, before wrapping it.
            return
                new Id<T>(JToken.ReadFrom(reader).ToObject<Guid>());
        }
    }

    public class GenericIdConverter : JsonConverter
    {
        /// <summary>
        /// True only for constructed Id&lt;&gt; types such as Id&lt;Dog&gt;, not for Guid or other
        /// generics.
        /// </summary>
        public override bool CanConvert(Type objectType) =>
            objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(Id<>);

        /// <summary>
        /// Uses the runtime type of the value to pick the closed converter.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) =>
            Closed(value.GetType()).WriteJson(writer, value, serializer);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) =>
            Closed(objectType).ReadJson(reader, objectType, existingValue, serializer);

        /// <summary>
        /// For Id&lt;Dog&gt;, GetGenericArguments gives Dog, so this creates a
        /// GenericIdConverter&lt;Dog&gt;; a new instance is built on every read and write.
        /// </summary>
        private static JsonConverter Closed(Type idType) =>
            (JsonConverter)Activator.CreateInstance(typeof(GenericIdConverter<>).MakeGenericType(idType.GetGenericArguments()));
    }
}
