using System;

namespace AlviVel.Common.Legacy.Client.API
{
    /// <summary>
    /// The outcome of one API call: Success with the content, or a failure code with the
    /// exception that caused it. Content is default for every failure.
    /// </summary>
    public class AlviVelApiResponse<T>
    {
        private AlviVelApiResponse(ApiCode code, T content, string message, Exception innerException)
        {
            Code = code;
            Content = content;
            Message = message;
            InnerException = innerException;
        }

        public ApiCode Code { get; }

        public T Content { get; }

        /// <summary>
        /// The server's message for an invalid request; null otherwise.
        /// </summary>
        public string Message { get; }

        public Exception InnerException { get; }

        public static AlviVelApiResponse<T> Ok(T content) =>
            new AlviVelApiResponse<T>(ApiCode.Success, content, null, null);

        public static AlviVelApiResponse<T> Error(ApiCode code, Exception innerException = null) =>
            new AlviVelApiResponse<T>(code, default(T), null, innerException);

        public static AlviVelApiResponse<T> InvalidRequest(string message, Exception innerException) =>
            new AlviVelApiResponse<T>(ApiCode.InvalidRequest, default(T), message, innerException);
    }
}
