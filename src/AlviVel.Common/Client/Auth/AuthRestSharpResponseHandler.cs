/*
 * Turns RestSharp responses into the program's result types: HandleHead builds a HeadResult for
 * head checks, and Handle builds an HttpResult for full requests. Each method tests the response
 * in a fixed order: success first, then specific failure shapes, then a fallback. HandleHead
 * copies response headers into Modified and NotModified results but not into failures, and ends in
 * NotModified when nothing else matched. Handle ends by throwing instead. Both log through the
 * injected logger, and every head result carries UtcTime.Undefined as its time.
 */
using System;
using System.Net;
using AlviVel.Common.Client.Results;
using AlviVel.Common.Client.Rest;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Error;
using AlviVel.Common.Time;
using RestSharp;

namespace AlviVel.Common.Client.Auth
{
    public class AuthRestSharpResponseHandler : IResponseHandler<IRestResponse>
    {
        private readonly ILogger _logger;

        /// <summary>
        /// The logger is required because every call logs, so a null one fails here rather than at
        /// the first response.
        /// </summary>
        public AuthRestSharpResponseHandler(ILogger logger)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public HeadResult HandleHead(IRestResponse response)
        {
            if (response == null)
            {
                throw new ArgumentNullException("response", "[NullGuard] response is null.");
            }

            _logger.Log(LogEntry.Debug(this, LogData.Create("HandleHead: ", response)));

            // Local helper shared by the non-failure returns. It copies every response header into
            // the result before returning it, so Modified and NotModified results carry headers
            // while Failure results do not.
            HeadResult Result(HeadResult result)
            {
                foreach (var header in response.GetHeaders())
                {
                    result.Headers[header.Key] = header.Value;
                }

                return result;
            }

            // RestSharp's IsSuccessful means a completed request with a 2xx status, and such a
            // response is reported as Modified.
            if (response.IsSuccessful)
                return Result(HeadResult.Modified(
                    UtcTime.Undefined,
                    response.ResponseUri
                ));

            // RestSharp does not count a 304 as successful, so it is caught here and mapped to
            // NotModified before the error checks.
            if (response.StatusCode == HttpStatusCode.NotModified)
                return Result(HeadResult.NotModified(
                    UtcTime.Undefined,
                    response.ResponseUri
                ));

            // An unsuccessful response that carries an exception becomes a Failure with the status
            // code and URI, and no headers.
            if (!response.IsSuccessful && response.ErrorException != null)
                return HeadResult.Failure(
                    new ExceptionErrorDefinition(response.ErrorException),
                    response.StatusCode,
                    response.ResponseUri
                );

            // Reached only for an unsuccessful, non-304 response with no ErrorException, so the
            // generated exception is the one logged as a warning. The caller still gets
            // NotModified with headers.
            var error = response.ErrorException
                ?? new Exception($"An unknown error while parsing head response 'RestSharpHttpClient'.");

            _logger.Log(LogEntry.Warn(this, LogData.Create(error, response)));

            return Result(HeadResult.NotModified(
                UtcTime.Undefined,
                response.ResponseUri
            ));
        }

        public HttpResult Handle(IRestResponse response)
        {
            if (response == null)
            {
                throw new ArgumentNullException("response", "[NullGuard] response is null.");
            }

            _logger.Log(LogEntry.Debug(this, LogData.Create("Handle: ", response.Content)));

            // A successful response returns its content, status, URI and headers.
            if (response.IsSuccessful)
            {
                var headers = response.GetHeaders();

                return HttpResult.Success(
                    response.Content,
                    response.StatusCode,
                    response.ResponseUri,
                    headers
                );
            }

            // An error status with a non-empty body and no exception, such as a 401 with content,
            // is returned with that body so the caller can read it.
            if (!response.IsSuccessful && response.ErrorException == null && !string.IsNullOrEmpty(response.Content))
            {
                _logger.Log(LogEntry.Debug(this, LogData.Create("Result did not indicates success:", response.Content)));

                return HttpResult.FailedWithContent(
                    response.Content,
                    response.StatusCode,
                    response.ResponseUri
                );
            }

            // Here the request carried an exception. errorInBody: false marks that the error comes
            // from that exception, not from the response content.
            if (!response.IsSuccessful && response.ErrorException != null)
            {
                return new HttpResult(
                    new ExceptionErrorDefinition(response.ErrorException),
                    response.StatusCode,
                    response.ResponseUri,
                    errorInBody: false
                );
            }

            // Only an unsuccessful response with no exception and null or empty content gets here.
            // The generated exception is logged and thrown, so callers of Handle must expect an
            // exception as well as failed results.
            var exception = response.ErrorException
                ?? new Exception($"An unknown error occured in 'RestSharpHttpClient'.");

            _logger.Log(LogEntry.Debug(this, LogData.Create(exception, response)));
            throw exception;
        }
    }
}
