/*
 * Contract turning a Newtonsoft JToken into an object of a requested type.
 */
using Newtonsoft.Json.Linq;
using System;

namespace AlviVel.Common.Shared.Serialisation
{
    public interface IJsonTokenDeserialiser
    {
        object Deserialise(JToken token, Type type);
        T Deserialise<T>(JToken token);
    }
}
