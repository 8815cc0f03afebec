using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace AlviVel.Common.Shared.Serialisation
{
    /// <summary>
    /// Writes an object as a JSON object holding each public readable property under its own name;
    /// subclasses decide what they convert and how to read it back.
    /// </summary>
    public abstract class ReflectedPropertyWriterJsonConverter : JsonConverter
    {
        public override bool CanWrite => true;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            var properties = value.GetType()
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0);
            foreach (var property in properties)
            {
                writer.WritePropertyName(property.Name);
                serializer.Serialize(writer, property.GetValue(value));
            }
            writer.WriteEndObject();
        }

        protected void ThrowForNonConvertableType(Type objectType)
        {
            if (!CanConvert(objectType))
                throw new JsonSerializationException($"{GetType().Name} cannot convert {objectType}.");
        }
    }
}
