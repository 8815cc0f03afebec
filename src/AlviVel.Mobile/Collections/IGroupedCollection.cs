/*
 * Minimal count, add, remove and clear contract that SeriesChangeRelay drives when mirroring
 * series changes.
 */
namespace AlviVel.Mobile.Collections
{
    public interface IGroupedCollection<T>
    {
        int Count { get; }
        void Add(T item);
        void Clear();
        bool Remove(T item);
    }
}
