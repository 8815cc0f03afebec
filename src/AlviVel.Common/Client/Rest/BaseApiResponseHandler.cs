/*
 * Turns RestSharp responses into HttpResult values and logs failed replies. BaseApiResponseHandler
 * holds the logger, a fixed HEAD mapping and the shared failure logging. ByteApiResponseHandler
 * implements Handle: on success it keeps the raw response bytes, and on failure it logs first and
 * then returns either a transport-error result or a generic failure.
 */
using System;
using System.Net;
using JetBrains.Annotations;
using AlviVel.Common.Client.Results;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Error;
using AlviVel.Common.Time;
using RestSharp;

namespace AlviVel.Common.Client.Rest
{
    /// <summary>
    /// Subclasses supply only Handle; HandleHead and LogFailResponse are shared and are not
    /// virtual, so subclasses cannot override them.
    /// </summary>
    public abstract class BaseApiResponseHandler : IResponseHandler<IRestResponse>
    {
        /// <summary>
        /// Set once by the constructor and shared with subclasses. The base constructor does not
        /// null-check it, while ByteApiResponseHandler checks only after the base call has stored
        /// it.
        /// </summary>
        protected readonly ILogger _logger;

        [Pure]
        public abstract HttpResult Handle(IRestResponse response);

        protected BaseApiResponseHandler(ILogger logger)
        {
            _logger = logger;
        }

        [return: NotNull]
        public HeadResult HandleHead([NotNull] IRestResponse response)
        {
            if (response == null)
                throw new ArgumentNullException(nameof(response),
                    "[NullGuard] response is null.");

            return HeadResult.Modified(UtcTime.Undefined, response.ResponseUri) ??
                   throw new InvalidOperationException(
                       "[NullGuard] Return value of method 'AlviVel.Common.Client.Results.HeadResult AlviVel.Common.Client.Rest.BaseApiResponseHandler::HandleHead(RestSharp.IRestResponse)' is null.");
        }

        /// <summary>
        /// Uses Warn only for 400 and 500 and Debug for every other status, including 0 and 404, so
        /// only those two codes produce a warning-level entry.
        /// </summary>
        protected void LogFailResponse(HttpStatusCode statusCode, object content, Uri responseUri, string errorMessage)
        {
            var logEntry = LogData.Create("Response did not indicate success. ",
                                          statusCode, content, responseUri, errorMessage);

            switch (statusCode)
            {
                case HttpStatusCode.BadRequest:
                case HttpStatusCode.InternalServerError:
                    _logger.Log(LogEntry.Warn(this, logEntry));
                    break;
                default:
                    _logger.Log(LogEntry.Debug(this, logEntry));
                    break;
            }
        }
    }

    /// <summary>
    /// Keeps response bodies as bytes rather than as text.
    /// </summary>
    public class ByteApiResponseHandler : BaseApiResponseHandler
    {
        public ByteApiResponseHandler([NotNull] ILogger logger) : base(logger)
        {
            if (logger == null)
                throw new ArgumentNullException(nameof(logger),
                                                "[NullGuard] logger is null.");
        }

        [return: NotNull]
        [Pure]
        public override HttpResult Handle([NotNull] IRestResponse response)
        {
            if (response == null)
                throw new ArgumentNullException(nameof(response),
                                                "[NullGuard] response is null.");

            // On success the body is returned as raw bytes, together with all response headers.
            if (response.IsSuccessful)
            {
                var headers = RestResponseExtensions.GetHeaders(response);

                return HttpResult.Success(response.RawBytes, response.StatusCode,
                                          response.ResponseUri, headers) ??
                       throw new InvalidOperationException(
                           "[NullGuard] Return value of method 'AlviVel.Common.Client.Results.HttpResult AlviVel.Common.Client.Rest.ByteApiResponseHandler::Handle(RestSharp.IRestResponse)' is null.");
            }

            // Every failed response is logged before a result is picked, with the raw bytes as the
            // logged content.
            LogFailResponse(response.StatusCode,
                            response.RawBytes,
                            response.ResponseUri,
                            response.ErrorMessage);

            // RestSharp reports status 0 when no HTTP status was received, for example on a
            // connection failure, so the transport exception is wrapped instead of a generic error
            // being returned.
            if (response.StatusCode == 0)
                return HttpResult.FailedErrorException(
                           new ExceptionErrorDefinition(response.ErrorException),
                           response.StatusCode, response.ResponseUri) ??
                       throw new InvalidOperationException(
                           "[NullGuard] Return value of method 'AlviVel.Common.Client.Results.HttpResult AlviVel.Common.Client.Rest.ByteApiResponseHandler::Handle(RestSharp.IRestResponse)' is null.");

            // Any other failure, for example a 404, becomes SuccessNotIndicated; neither the body
            // nor the headers are kept in the result.
            return HttpResult.Failure(AlviVel.Common.Error.Errors.ClientErrors.SuccessNotIndicated,
                                      response.StatusCode, response.ResponseUri) ??
                   throw new InvalidOperationException(
                       "[NullGuard] Return value of method 'AlviVel.Common.Client.Results.HttpResult AlviVel.Common.Client.Rest.ByteApiResponseHandler::Handle(RestSharp.IRestResponse)' is null.");
        }
    }
}
