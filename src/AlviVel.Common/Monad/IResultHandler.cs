/*
 * Runs an asynchronous function that yields a Result or a Result<T>, and returns a result of the
 * same type.
 */
using AlviVel.Common.Shared.Monad;
using System;
using System.Threading.Tasks;

namespace AlviVel.Common.Monad
{
    public interface IResultHandler
    {
        Task<Result> Execute(Func<Task<Result>> function);
        Task<Result<T>> Execute<T>(Func<Task<Result<T>>> function);
    }
}
