/*
 * Writes a value from a class hierarchy as its own JSON object plus a "Type" property naming its
 * runtime type. Reads by mapping that name back to a Type and deserialising the whole token as
 * that type. Subclasses supply the TypeNames map, which both directions share, and a Fallback for
 * names that have no entry.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using static AlviVel.Maybe.MaybeDictionary;
using static AlviVel.Maybe.MaybeEnumerable;
using static AlviVel.Maybe.MaybeLinq;
using static AlviVel.Maybe.MaybeReturns;

namespace AlviVel.Common.Serialisation
{
    /// <summary>
    /// A generic json converter for polymorphic class heirarchies.
    /// Serialises an object as its json properties with an added Type = TypeName property
    /// </summary>
    public abstract class PolymorphicJsonConverter<T> : JsonConverter<T>
    {
        protected virtual string                  TypePropertyName => "Type";
        protected abstract T                      Fallback         { get; }
        protected abstract Dictionary<Type, string> TypeNames        { get; }

        public override T ReadJson(JsonReader reader, Type objectType, T existingValue, bool hasExistingValue, JsonSerializer serializer)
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

            var token    = JToken.ReadFrom(reader);
            if (token.Type == JTokenType.Null)
            {
                // A JSON null yields default(T), so a null needs no Type property.
                return default(T);
            }
            var typeName = token[TypePropertyName].ToString();

            // The token is deserialised with the same serializer. For example,
            // {"Type":"Circle","R":2}, with TypeNames mapping a Circle type to "Circle", gives a
            // Circle. An unknown name returns Fallback, which does not receive the token's data.
            return NameToType(typeName).SelectOrElse(type => (T) token.ToObject(type, serializer), () => Fallback) ?? throw new InvalidOperationException();
        }

        public override void WriteJson(JsonWriter writer, T value, JsonSerializer serializer)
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

            var type       = value.GetType();
            var typeName   = TypeToName(type);
            var serialised = JObject.FromObject(value, serializer);

            // This assignment replaces any property of the same name that the value's own
            // serialisation produced.
            serialised[TypePropertyName] = typeName;
            serialised.WriteTo(writer);
        }

        /// <summary>
        /// Lookup uses the exact runtime type as the key, so a subclass of a registered type still
        /// throws unless it is registered itself.
        /// </summary>
        private string TypeToName(Type type) =>

            Maybe.MaybeReturns.OrThrow(
                Lookup(TypeNames, type),
                () => new InvalidOperationException($"{type} has no name for polymorphic serialisation"));

        private Maybe.Maybe<Type> NameToType(string name) =>
            Select(SingleMaybe(TypeNames, kv => kv.Value == name), kv => kv.Key);
    }
}
