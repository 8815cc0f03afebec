/*
 * Plugs into Newtonsoft.Json for any closed Maybe<T> type and works through reflection, because
 * the converter is handed values as plain object: HasValue, Value and the static Nothing field are
 * looked up by name on the runtime type. Something is written as its inner value and Nothing as
 * null, and reading reverses this. A round trip keeps Something unless the inner value itself
 * reads back as null, which comes back as Nothing.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;

namespace AlviVel.Maybe.Serialization
{
    /// <summary>
    /// Writes Something as its value and Nothing as JSON null; reads null (or an absent value) as Nothing.
    /// </summary>
    public class MaybeJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) =>
            objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(Maybe<>);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            var maybeType = value.GetType();
            // The property is found on the runtime closed type; nameof on Maybe<object> only
            // supplies the name string.
            var hasValue = (bool)maybeType.GetProperty(nameof(Maybe<object>.HasValue)).GetValue(value);
            if (!hasValue)
            {
                writer.WriteNull();
                return;
            }

            // The inner value goes back through the serializer so its own converters and settings
            // apply; a Maybe<int> holding 5 is written as 5.
            serializer.Serialize(writer, maybeType.GetProperty(nameof(Maybe<object>.Value)).GetValue(value));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // CanConvert admits only Maybe<>, so element zero is T.
            var innerType = objectType.GetGenericArguments()[0];
            if (reader.TokenType == JsonToken.Null || reader.TokenType == JsonToken.Undefined)
                return NothingOf(objectType);

            var inner = serializer.Deserialize(reader, innerType);
            // Any inner value that deserializes to null is treated as Nothing; otherwise the
            // Maybe<T> constructor taking the value is called.
            return inner == null
                ? NothingOf(objectType)
                : Activator.CreateInstance(objectType, inner);
        }

        /// <summary>
        /// The field is static, so GetValue takes null as its instance.
        /// </summary>
        private static object NothingOf(Type maybeType) =>
            maybeType.GetField(nameof(Maybe<object>.Nothing), BindingFlags.Public | BindingFlags.Static).GetValue(null);
    }
}
