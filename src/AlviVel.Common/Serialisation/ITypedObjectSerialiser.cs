/*
 * Serialises a RuntimeTypedObject into a TypedObjectDto, the form that TryDeserialise reads back.
 */
using AlviVel.Common.Typing;

namespace AlviVel.Common.Serialisation
{
    public interface ITypedObjectSerialiser
    {
        TypedObjectDto Serialise(RuntimeTypedObject typedObject);
    }
}
