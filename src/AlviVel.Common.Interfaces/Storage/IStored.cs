/*
 * Declares a single stored value that can be saved or updated, then read back as a Result.
 */
using System.Threading.Tasks;
using AlviVel.Common.Shared.Monad;

namespace AlviVel.Common.Interfaces.Storage
{
    public interface IStored<T>
    {
        bool HasStoredValue { get; }
        Task<Result> StoreOrUpdate(T item);
        Task<Result<T>> Get();
    }
}
