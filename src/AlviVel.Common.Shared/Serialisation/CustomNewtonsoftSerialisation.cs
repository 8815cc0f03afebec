/*
 * Turns objects into JSON strings or JTokens and back, handing every call to one shim so that the
 * string and token paths share its serializer and contract resolver. The parameterless constructor
 * builds a shim with an empty converter map. String input is wrapped in a reader that is disposed
 * once the shim returns.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlviVel.Common.Shared.Serialisation
{
    /// <summary>
    /// JSON serialisation through a Newtonsoft shim; strings and tokens share the shim's settings.
    /// </summary>
    public class CustomNewtonsoftSerialisation : ISerialisation
    {
        private readonly INewtonsoftJsonSerialiserShim _shim;

        public CustomNewtonsoftSerialisation() : this(new NewtonsoftJsonSerialiserShim())
        {
        }

        public CustomNewtonsoftSerialisation(INewtonsoftJsonSerialiserShim shim)
        {
            _shim = shim ?? throw new ArgumentNullException(nameof(shim));
        }

        /// <summary>
        /// A null value is not rejected; Newtonsoft writes it as the JSON text null.
        /// </summary>
        public string Serialise<T>(T serialisable)
        {
            using (var writer = new StringWriter())
            {
                _shim.Serialise(writer, serialisable);
                // The writer's whole buffer is returned, so the result is the complete JSON text
                // of one value.
                return writer.ToString();
            }
        }

        public object Deserialise(string deserialisable, Type type)
        {
            // Checked here so a null input fails with this method's parameter name rather than
            // inside the reader.
            if (deserialisable == null) throw new ArgumentNullException(nameof(deserialisable));
            if (type == null) throw new ArgumentNullException(nameof(type));

            using (var reader = new StringReader(deserialisable))
            {
                return _shim.Deserialise(reader, type);
            }
        }

        public T Deserialise<T>(string deserialisable)
        {
            if (deserialisable == null) throw new ArgumentNullException(nameof(deserialisable));

            // The generic path needs a JsonTextReader because the shim's generic Deserialise takes
            // a JsonReader, while the Type overload takes a plain TextReader.
            using (var reader = new JsonTextReader(new StringReader(deserialisable)))
            {
                return _shim.Deserialise<T>(reader);
            }
        }

        /// <summary>
        /// No null check here: the shim turns a null object into a JSON null token.
        /// </summary>
        public JToken SerialiseToToken(object serialisable) => _shim.JTokenFromObject(serialisable);

        public object Deserialise(JToken token, Type type)
        {
            if (token == null) throw new ArgumentNullException(nameof(token));
            if (type == null) throw new ArgumentNullException(nameof(type));

            return _shim.TokenToObject(token, type);
        }

        public T Deserialise<T>(JToken token)
        {
            if (token == null) throw new ArgumentNullException(nameof(token));

            return _shim.TokenToObject<T>(token);
        }
    }
}
