/*
 * Declares a comparable key/value pair whose key type compares with itself.
 */
using System;

namespace AlviVel.Common.Interfaces.Support
{
    public interface IEntry<out TK, out T>
        : IComparable where TK : IComparable<TK>
    {
        TK Key { get; }
        T Value { get; }
    }
}
