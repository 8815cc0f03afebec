/*
 * Looks up an identifiable item by id asynchronously, returning a Maybe so the item may be absent.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Maybe;

namespace AlviVel.Common.Facade
{
    public interface IRepositoryFacade<T>
        where T : class, IIdentifiable
    {
        Task<Maybe<T>> GetById(Guid id);
    }
}
