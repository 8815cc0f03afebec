/*
 * Generic invalidatable cache contract: fetch a value of T as a Result, or ask asynchronously
 * whether one is held.
 */
using System.Threading.Tasks;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.Caching;

namespace AlviVel.Mobile.UI.Services.Pack
{
    public interface IBasePackCache<T>: IInvalidatableCache
    {
        Task<Result<T>> Get();
        Task<bool> HasValue();
    }
}
