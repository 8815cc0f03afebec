/*
 * A small result hierarchy in three levels. MonitorResult carries only success or failure,
 * MonitorResult<TError> adds an error kept only for failures, and MonitorResult<TValue, TError>
 * adds a value kept only for successes. Implicit conversions let methods return a bare error or
 * value, which becomes a failed or successful result. Reading the side that is not present through
 * ErrorOrThrow or ValueOrThrow throws InvalidOperationException.
 */
using System;

namespace AlviVel.Mobile.Monitor.Result
{
    public class MonitorResult
    {
        public MonitorResult(bool succeeded)
        {
            Succeeded = succeeded;
        }

        /// <summary>
        /// Each access builds a new instance rather than sharing one.
        /// </summary>
        public static MonitorResult Success => new MonitorResult(true);

        public static MonitorResult Failure => new MonitorResult(false);
        
        public bool Succeeded { get; }

        public bool Failed => !Succeeded;
    }

    public class MonitorResult<TError> : MonitorResult
    {
        protected readonly TError _error;

        /// <summary>
        /// Success with no error; _error stays at the default of TError.
        /// </summary>
        public MonitorResult() : base(true)
        {
        }

        public MonitorResult(TError error) : base(false)
        {
            _error = error;
        }

        public TError ErrorOrThrow() => ErrorOrThrow("Error not present in successful result");

        public TError ErrorOrThrow(string message)
        {
            if (Failed)
            {
                return _error;
            }

            throw new InvalidOperationException(message);
        }

        public static implicit operator MonitorResult<TError>(TError error) => new MonitorResult<TError>(error);
    }

    public class MonitorResult<TValue, TError> : MonitorResult<TError>
    {
        private readonly TValue _value;

        /// <summary>
        /// Implicitly chains to the parameterless base constructor, so this result is marked
        /// succeeded and carries no error.
        /// </summary>
        public MonitorResult(TValue value)
        {
            _value = value;
        }

        public MonitorResult(TError error) : base(error)
        {
        }

        public TValue ValueOrThrow() => ValueOrThrow("Value not present in failed result");

        public TValue ValueOrThrow(string message)
        {
            if (Succeeded)
            {
                return _value;
            }

            throw new InvalidOperationException(message);
        }

        public static implicit operator MonitorResult<TValue, TError>(TValue value) => new MonitorResult<TValue, TError>(value);
        public static implicit operator MonitorResult<TValue, TError>(TError error) => new MonitorResult<TValue, TError>(error);
    }
}
