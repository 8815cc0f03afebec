/*
 * Asynchronous query that yields a QueryResult of T when executed.
 */
using System.Threading.Tasks;

namespace AlviVel.Common.CommandQuery
{
    public interface IResultQuery<T>
    {
        Task<QueryResult<T>> Execute();
    }
}
