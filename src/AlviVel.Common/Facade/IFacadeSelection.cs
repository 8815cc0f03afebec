/*
 * Hands out the repository facade for a given identifiable reference type.
 */
using AlviVel.Common.Interfaces.Storage;

namespace AlviVel.Common.Facade
{
    public interface IFacadeSelection
    {
        IRepositoryFacade<T> Get<T>() where T : class, IIdentifiable;
    }
}
