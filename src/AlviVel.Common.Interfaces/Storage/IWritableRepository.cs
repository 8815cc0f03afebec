/*
 * Declares synchronous add, delete and update for identifiable items.
 */
namespace AlviVel.Common.Interfaces.Storage
{
    public interface IWritableRepository<in T> where T : IIdentifiable
    {

        void Add(T data);

        void Delete(T data);

        void Update(T newData);
    }
}
