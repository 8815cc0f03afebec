/*
 * Turns RestSharp responses into the client's result types, logging each one. A successful
 * response becomes a success result with its content, status code, URI and headers. A failed one
 * becomes an exception-based failure when the status code is 0, and a SuccessNotIndicated failure
 * otherwise. HEAD responses are always reported as modified with an undefined time, and only the
 * response URI is carried over.
 */
using System;
using System.Net;
using AlviVel.Common.Error.Errors;
using AlviVel.Common.Client.Results;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Error;
using AlviVel.Common.Time;
using RestSharp;

namespace AlviVel.Common.Client.Rest
{
    public class DataApiResponseHandler : IResponseHandler<IRestResponse>
    {
        /// <summary>
        /// Protected so derived handlers can log through the same logger.
        /// </summary>
        protected readonly ILogger _logger;

        public DataApiResponseHandler(ILogger logger) : base()
        {
            if (logger == null) throw new ArgumentNullException(paramName: nameof(logger), message: "[NullGuard] logger is null.");
            _logger = logger;
        }

        /// <summary>
        /// The status and headers are not inspected, so every HEAD response yields Modified with
        /// UtcTime.Undefined and the response URI.
        /// </summary>
        public HeadResult HandleHead(IRestResponse response)
        {
            if (response == null) throw new ArgumentNullException(paramName: nameof(response), message: "[NullGuard] response is null.");
            return HeadResult.Modified(UtcTime.Undefined, response.ResponseUri) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Client.Results.HeadResult AlviVel.Common.Client.Rest.DataApiResponseHandler::HandleHead(RestSharp.IRestResponse)' is null.");
        }

        public HttpResult Handle(IRestResponse response)
        {
            if (response == null) throw new ArgumentNullException(paramName: nameof(response), message: "[NullGuard] response is null.");
            // Every response is logged at debug level on entry, before the success check.
            _logger.Log(LogEntry.Debug(sender: this, logData: LogData.Create("Handle: ", response)));

            if (response.IsSuccessful)
            {
                var log = LogData.Create("Response was successful. ", response.StatusCode, response.Content);
                _logger.Log(LogEntry.Debug(sender: this, log));

                // Headers are passed on only in the success case; failure results carry just the
                // status and URI.
                var headers = response.GetHeaders();
                return HttpResult.Success(response.Content, response.StatusCode, response.ResponseUri, headers) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Client.Results.HttpResult AlviVel.Common.Client.Rest.DataApiResponseHandler::Handle(RestSharp.IRestResponse)' is null.");
            }
            else if (!response.IsSuccessful)
            {
                var log = LogData.Create("Response did not indicate success. ", response.StatusCode, response.Content);
                // Only 400 and 500 raise the level to warning; any other failed status, such as
                // 404, stays at debug.
                _logger.Log(response.StatusCode == HttpStatusCode.BadRequest || response.StatusCode == HttpStatusCode.InternalServerError
                    ? LogEntry.Warn(sender: this, log) : LogEntry.Debug(sender: this, log));
                
                // RestSharp reports status 0 when no HTTP status was received, and then
                // ErrorException holds the cause, which is wrapped into the failure result.
                if (response.StatusCode == 0)
                {
                    // Something has gone terrible wrong...
                    return HttpResult.FailedErrorException(new ExceptionErrorDefinition(response.ErrorException), response.StatusCode, response.ResponseUri) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Client.Results.HttpResult AlviVel.Common.Client.Rest.DataApiResponseHandler::Handle(RestSharp.IRestResponse)' is null.");
                }
                else
                {
                    // Any other non-success status, such as 404 or 503, maps to
                    // SuccessNotIndicated, keeping the status code so callers can tell them apart.
                    return HttpResult.Failure(ClientErrors.SuccessNotIndicated, response.StatusCode, response.ResponseUri) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Client.Results.HttpResult AlviVel.Common.Client.Rest.DataApiResponseHandler::Handle(RestSharp.IRestResponse)' is null.");
                }
            }

            var exception = response.ErrorException ?? new Exception("An unknown error occured in 'RestSharpHttpClient'.");
            _logger.Log(LogEntry.Debug(sender: this, logData: LogData.Create(exception, response)));
            throw exception;
        }
    }
}
