/*
 * Unpacks a value into a sequence of items of a type the caller chooses.
 */
using System.Collections.Generic;

namespace AlviVel.Common.Packaging
{
    public interface IUnpack<in T>
    {
        IEnumerable<TReturn> Unpack<TReturn>(T convertee);
    }
}
