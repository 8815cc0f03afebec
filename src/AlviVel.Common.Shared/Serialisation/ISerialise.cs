/*
 * Contract for turning a value of any type into a string.
 */
namespace AlviVel.Common.Shared.Serialisation
{
    public interface ISerialise
    {
        string Serialise<T>(T serialisable);
    }
}
