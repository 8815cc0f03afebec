/*
 * A value stamped with a UtcTime, usable as a time-keyed entry and comparable to other values.
 */
using AlviVel.Common.Interfaces.Support;
using AlviVel.Common.Time;
using System;
using System.Linq.Expressions;

namespace AlviVel.Common.Support
{
    public interface IOccurrence<out T> : IEntry<UtcTime, T>, IComparable
    {
        UtcTime Time { get; }
    }
}
