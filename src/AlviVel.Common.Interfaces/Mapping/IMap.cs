/*
 * Declares a mapping contract that converts any object into a requested destination type.
 */
namespace AlviVel.Common.Interfaces.Mapping
{
    public interface IMap
    {
        TDest MapTo<TDest>(object srcObj);
    }
}
