/*
 * Contract for a synchronous keyed lookup returning a value per key.
 */
namespace AlviVel.Common.Shared.Caching
{
    public interface ICache<in TKey, out TValue>
    {
        TValue Get(TKey key);
    }
}
