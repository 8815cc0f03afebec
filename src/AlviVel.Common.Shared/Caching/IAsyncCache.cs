/*
 * Contract for a keyed lookup that yields its value asynchronously.
 */
using System.Threading.Tasks;

namespace AlviVel.Common.Shared.Caching
{
    public interface IAsyncCache<in TKey, TValue>
    {
        Task<TValue> Get(TKey key);
    }
}
