/*
 * Commands that execute asynchronously, with or without input data. Each also exposes RollBack,
 * which returns a Result synchronously.
 */
using System.Threading.Tasks;
using AlviVel.Common.Shared.Monad;

namespace AlviVel.Common.CommandQuery
{
    public interface IResultCommand : IRollback
    {
        Task<CommandResult> ExecuteAsync();
    }

    public interface IResultCommand<in T> : IRollback
    {
        Task<CommandResult> ExecuteAsync(T data);
    }

    public interface IRollback
    {
        Result RollBack();
    }
}
