/*
 * Thin contract over Newtonsoft.Json operations: reading objects from text or JSON readers,
 * converting between JTokens and objects, and writing objects to a TextWriter.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlviVel.Common.Shared.Serialisation
{
    public interface INewtonsoftJsonSerialiserShim
    {
        object Deserialise(TextReader textReader, Type type);
        T Deserialise<T>(JsonReader textReader);
        object TokenToObject(JToken jToken, Type type);
        T TokenToObject<T>(JToken jToken);

        void Serialise(TextWriter textWriter, object serialisable);
        JToken JTokenFromObject(object o);
    }
}
