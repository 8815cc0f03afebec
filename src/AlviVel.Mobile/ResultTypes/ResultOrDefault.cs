/*
 * Holds an operation's outcome: either a non-null value with status Ok, or a failure status with a
 * message. Both constructors are private, so instances come only from the two static factories.
 */
using System;
namespace AlviVel.Mobile.ResultTypes
{
    public class ResultOrDefault<TValue>
    {
        private readonly TValue _value;
        private readonly bool _success;
        private readonly ResultStatus _status;
        /// <summary>
        /// Starts as empty so that a successful result, whose constructor never sets it, still
        /// reports a non-null Message.
        /// </summary>
        private readonly string _message = string.Empty;

        private ResultOrDefault(TValue value)
        {
            _value = value;
            _success = true;
            _status = ResultStatus.Ok;

        }

        private ResultOrDefault(ResultStatus status, string message)
        {
            _message = message;
            _success = false;
            _status = status;
        }

        public TValue Value => _value;

        public ResultStatus Status => _status;

        /// <summary>
        /// A failure leaves _value at default(TValue), so a reference TValue reads false here,
        /// while a non-nullable value type always reads true.
        /// </summary>
        public bool HasValue => (_value != null);
        public bool Success => _success;

        public bool NotSuccess => !_success;

        public string Message => _message;

        public static ResultOrDefault<TValue> Successful(TValue value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value cannot be null");
            }

            return new ResultOrDefault<TValue>(value);
        }

        public static ResultOrDefault<TValue> Failure(ResultStatus status, string message)
        {
            // A null message is coalesced to empty, so Message is never null.
            return new ResultOrDefault<TValue>(status, message ?? String.Empty);
        }

    }
}
