/*
 * Declares asynchronous add, delete and update operations over class-typed items.
 */
using System.Threading.Tasks;

namespace AlviVel.Common.Interfaces.Storage.Async
{
    public interface IAsyncWritableRepository<in T>
        where T : class
    {
        Task Add(T data);

        Task Delete(T data);

        Task Update(T newData);
    }
}
