/*
 * Read-only store exposing an item count, lookup by key, and the list of items matching a
 * predicate.
 */
using System;
using System.Collections.Generic;

namespace AlviVel.Common.Legacy.Storage
{
    public interface IReadOnlyRepository
    {
        int Count { get; }
    }

    public interface IReadOnlyRepository<TReturn, in TKey> : IReadOnlyRepository
    {
        TReturn GetById(TKey key);
        
        IList<TReturn> Get(Func<TReturn, bool> predicate);
    }
}
