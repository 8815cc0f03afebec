/*
 * Turns one object, or several objects, into a single string representation.
 */
using System.Collections.Generic;

namespace AlviVel.Common.Legacy.Logging
{
    public interface ISerialise
    {
        string SerialiseObject(object serialisableObject);

        string SerialiseObjects(params object[] obj);

        string SerialiseObjects(IEnumerable<object> obj);
    }
}
