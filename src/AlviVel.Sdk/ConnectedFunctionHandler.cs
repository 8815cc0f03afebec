/*
 * Gates a caller-supplied asynchronous function behind a pre-request check. When the check fails,
 * it returns the check's error as a failure result instead of calling the function. Both Execute
 * overloads, one for plain results and one for typed results, share this flow through the virtual
 * EnsureCanPerformRequest, which here only requires an active connection. Subclasses override that
 * check to add conditions while reusing the dependencies held in the protected fields.
 */
using System;
using System.Threading.Tasks;
using NullGuard;
using AlviVel.Common.Client.Interfaces;
using AlviVel.Common.Error;
using AlviVel.Common.Logging;
using AlviVel.Common.Monad;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Time;

namespace AlviVel.Sdk
{
    public class ConnectedFunctionHandler : IResultHandler
    {
        protected readonly IConnect _connect;
        protected readonly ITimeNow _timeNow;
        protected readonly ISerialisation _serialisation;
        protected readonly ILogger _logger;

        public ConnectedFunctionHandler([AllowNull] IConnect connect, [AllowNull] ITimeNow timeNow, [AllowNull] ISerialisation serialisation, [AllowNull] ILogger logger)
        {
            _connect = connect ?? throw new ArgumentNullException(nameof(connect));
            _timeNow = timeNow ?? throw new ArgumentNullException(nameof(timeNow));
            _serialisation = serialisation ?? throw new ArgumentNullException(nameof(serialisation));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// A null function throws before any check runs. Otherwise the function runs only after the
        /// check succeeds, and its own result is returned unchanged.
        /// </summary>
        public virtual async Task<Result> Execute([AllowNull] Func<Task<Result>> function)
        {
            if (function == null)
            {
                throw new ArgumentNullException(nameof(function));
            }

            var isRequestAllowed = await EnsureCanPerformRequest();
            if (isRequestAllowed.Succeeded)
            {
                return await function();
            }

            // Only the error is carried over into a new failure, so plain and typed callers see
            // the same error value.
            return Result.Failure(isRequestAllowed.Error.Value);
        }

        public virtual async Task<Result<T>> Execute<T>([AllowNull] Func<Task<Result<T>>> function)
        {
            if (function == null)
            {
                throw new ArgumentNullException(nameof(function));
            }

            var isRequestAllowed = await EnsureCanPerformRequest();
            if (isRequestAllowed.Succeeded)
            {
                return await function();
            }

            return Result<T>.Failure(isRequestAllowed.Error.Value);
        }

        [return: AllowNull]
        protected virtual async Task<Result> EnsureCanPerformRequest()
        {
            // With no connection it fails with NoConnection before any credential work or the
            // function runs.
            if (_connect.IsConnected == false)
            {
                return await Task.FromResult(Result.Failure(Common.Error.Errors.ClientErrors.NoConnection));
            }

            return await Task.FromResult(Result.Success());
        }
    }
}
