/*
 * Gives a group an IRange over comparable values, against which items' RangeComparer values can be
 * checked.
 */
using AlviVel.Mobile.Models;
using System;

namespace AlviVel.Mobile.Collections
{
    public interface IGroupRange<T>
        where T : IComparable, IComparable<T>
    {
        IRange<T> Range { get; }
    }
}
