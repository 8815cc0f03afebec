/*
 * Keeps values per fetch id in a dictionary held only in memory, keyed by the id's Guid. Add
 * overwrites any value already stored for the same id, and Get returns the lookup result as a
 * Maybe.
 */
using AlviVel.Maybe;
using System;
using System.Collections.Generic;

namespace AlviVel.Mobile.Monitor.Storage.InMemory
{
    internal class InMemoryFetchStore<T> : IInMemoryFetchStore<T>
    {
        private readonly Dictionary<Guid, T> _values = new Dictionary<Guid, T>();
        public void Add(FetchId fetchId, T value)
        {
            _values[fetchId.AsGuid] = value;
        }
        
        public Maybe<T> Get(FetchId fetchId)
        {
            return _values.Lookup(fetchId.AsGuid);
        }
    }
}
