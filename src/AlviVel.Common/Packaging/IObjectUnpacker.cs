/*
 * Unpacks a value into the objects it contains, either alone or paired with each item's Type.
 */
using System;
using System.Collections.Generic;

namespace AlviVel.Common.Packaging
{
    public interface IObjectUnpacker<in T>
    {
        IEnumerable<object> UnpackToObjects(T convertee);
        IEnumerable<(Type Type, object Item)> UnpackToTuples(T convertee);
    }
}
