/*
 * Writes an identifiable value as a JSON object holding only its Id. Reads such an object back by
 * asking the subclass for a known instance with that Guid, or else for an unrecognised instance
 * built from the Guid. Every other field is dropped when writing, so a round trip brings back data
 * only through GetRecognised.
 */
using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Shared.Validation;

using static AlviVel.Maybe.MaybeReturns;

namespace AlviVel.Common.Serialisation
{
    /// <summary>
    /// Serialises an Identifiable obj as json { Id = {obj.Id} }
    /// </summary>
    public abstract class IdOnlyJsonConverter<T> : JsonConverter<T> where T: IIdentifiable, IValidatable
    {
        private const string FieldName = "Id";

        protected abstract Maybe.Maybe<T> GetRecognised(Guid id);
        protected abstract T              MakeUnrecognised(Guid id);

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

            // FieldName is used when writing and when reading, and the JObject indexer matches it
            // case-sensitively, so the input must spell the property exactly "Id".
            var serialised = new JObject { [FieldName] = value.Id };

            serialised.WriteTo(writer);
        }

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

            // JObject.Load needs the reader to be positioned at a JSON object.
            var jEntity = JObject.Load(reader);
            var id      = jEntity[FieldName].ToObject<Guid>();

            // MakeUnrecognised is wrapped in a lambda, so it runs only when the OrElse alternative
            // is invoked.
            return GetRecognised(id).OrElse(() => MakeUnrecognised(id)) ?? throw new InvalidOperationException();
        }
    }
}
