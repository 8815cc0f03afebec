/*
 * Contract turning any object into a Newtonsoft JToken tree.
 */
using Newtonsoft.Json.Linq;

namespace AlviVel.Common.Shared.Serialisation
{
    public interface IJsonTokenSerialiser
    {
        JToken SerialiseToToken(object serialisable);
    }
}
