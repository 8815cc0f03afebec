using System;

namespace AlviVel.Mobile.Utilities.ResultTypes
{
    /// <summary>
    /// Either a successful, non-null value, or a failure status and message with no value.
    /// </summary>
    public class ResultOrDefault<TValue>
    {
        private ResultOrDefault(TValue value)
        {
            Value = value;
            Success = true;
            Status = ResultStatus.Success;
            Message = string.Empty;
        }

        private ResultOrDefault(ResultStatus status, string message)
        {
            Value = default;
            Success = false;
            Status = status;
            Message = message ?? string.Empty;
        }

        public TValue Value { get; }

        public ResultStatus Status { get; }

        public bool HasValue => Value != null;

        /// <summary>
        /// True only for results made with <see cref="Successful"/>; a failure stays unsuccessful
        /// whatever status it carries.
        /// </summary>
        public bool Success { get; }

        public bool NotSuccess => !Success;

        public string Message { get; }

        public static ResultOrDefault<TValue> Successful(TValue value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value), "A successful result needs a value");
            }

            return new ResultOrDefault<TValue>(value);
        }

        public static ResultOrDefault<TValue> Failure(ResultStatus status, string message = "")
        {
            return new ResultOrDefault<TValue>(status, message);
        }
    }
}
