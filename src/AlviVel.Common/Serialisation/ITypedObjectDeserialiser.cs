/*
 * Tries to rebuild a RuntimeTypedObject from a TypedObjectDto and yields a Maybe that may be
 * empty.
 */
using AlviVel.Common.Typing;
using AlviVel.Maybe;

namespace AlviVel.Common.Serialisation
{
    public interface ITypedObjectDeserialiser
    {
        Maybe<RuntimeTypedObject> TryDeserialise(TypedObjectDto dto);
    }
}
