/*
 * Contract for turning a string back into an object of a given type.
 */
using System;

namespace AlviVel.Common.Shared.Serialisation
{
    public interface IDeserialise
    {
        object Deserialise(string deserialisable, Type type);
        T Deserialise<T>(string deserialisable);
    }
}
