/*
 * Wraps one JsonSerializer, built once in the constructor, and sends every read, write and token
 * conversion through it, so each call uses the same contract resolver built from the converter map
 * given at construction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace AlviVel.Common.Shared.Serialisation
{
    /// <summary>
    /// Newtonsoft calls made with one serializer; a type listed in the converter map is read and
    /// written by its converter instead of its own contract.
    /// </summary>
    public class NewtonsoftJsonSerialiserShim : INewtonsoftJsonSerialiserShim
    {
        private readonly JsonSerializer _serializer;

        public NewtonsoftJsonSerialiserShim() : this(new Dictionary<Type, JsonConverter>())
        {
        }

        public NewtonsoftJsonSerialiserShim(IDictionary<Type, JsonConverter> converters)
        {
            // Checked here so a missing map fails with this constructor's parameter name before
            // GenericContractResolver copies it.
            if (converters == null) throw new ArgumentNullException(nameof(converters));

            // Only the contract resolver is set; all other settings keep Newtonsoft's defaults.
            _serializer = JsonSerializer.Create(new JsonSerializerSettings
            {
                ContractResolver = new GenericContractResolver(converters)
            });
        }

        public object Deserialise(TextReader textReader, Type type) => _serializer.Deserialize(textReader, type);

        public T Deserialise<T>(JsonReader textReader) => _serializer.Deserialize<T>(textReader);

        public object TokenToObject(JToken jToken, Type type) => jToken.ToObject(type, _serializer);

        public T TokenToObject<T>(JToken jToken) => jToken.ToObject<T>(_serializer);

        public void Serialise(TextWriter textWriter, object serialisable) => _serializer.Serialize(textWriter, serialisable);

        /// <summary>
        /// A null object becomes an explicit JSON null token instead of being handed to
        /// JToken.FromObject.
        /// </summary>
        public JToken JTokenFromObject(object o) => o == null ? JValue.CreateNull() : JToken.FromObject(o, _serializer);
    }
}
