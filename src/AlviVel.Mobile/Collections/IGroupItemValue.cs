/*
 * Gives an item a comparable RangeComparer value that a group's range can test for membership.
 */
using System;

namespace AlviVel.Mobile.Collections
{
    public interface IGroupItemValue<TComparable>
        where TComparable : IComparable, IComparable<TComparable>
    {
        TComparable RangeComparer { get; }
    }
}
