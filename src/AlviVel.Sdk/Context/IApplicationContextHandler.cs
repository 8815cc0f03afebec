using System;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Shared.Monad;

namespace AlviVel.Sdk.Context
{
    /// <summary>
    /// Runs work that needs the current user, passing that user to the callback.
    /// </summary>
    public interface IApplicationContextHandler
    {
        /// <summary>
        /// Allows a set of operations to run ensuring that the app context has been loaded.
        /// </summary>
        /// <param name="function">The operations that require the load of an app context  to be loaded.</param>
        Task Perform(Func<User, Task> function);
        
        /// <summary>
        /// Allows an operation to run ensuring that the app context has been loaded.
        /// </summary>
        /// <param name="function">The operation that require the load of an app context to be loaded.</param>
        Task<Result<T>> Perform<T>(Func<User, Task<T>> function);
    }
}
