/*
 * Keeps one value per FetchId; Get returns nothing when no value was added for that FetchId.
 */
using AlviVel.Maybe;

namespace AlviVel.Mobile.Monitor.Storage.InMemory
{
    internal interface IInMemoryFetchStore<T>
    {
        void Add(FetchId fetchId, T value);
        Maybe<T> Get(FetchId fetchId);
    }
}
