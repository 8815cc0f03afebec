/*
 * Exposes a single asynchronous Teardown operation that returns a Task.
 */
using System.Threading.Tasks;

namespace AlviVel.Common.Storage.LiteDB
{
    public interface ITearDownable
    {
        Task Teardown();
    }
}
