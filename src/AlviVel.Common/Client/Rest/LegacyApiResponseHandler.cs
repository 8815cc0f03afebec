/*
 * Converts RestSharp responses into HeadResult and HttpResult values, keeping bodies as text and
 * logging along the way. HandleHead reads the Last-Modified header and maps 2xx to Modified, 304
 * to NotModified, and any other status to NotModified with an undefined time. Handle keeps the
 * text content on success; otherwise it builds a failure from the body, from a generic error or
 * from the response exception. Both methods depend only on the logger passed to the constructor.
 */
using System;
using System.Linq;
using System.Net;
using AlviVel.Common.Client.Results;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Error;
using AlviVel.Common.Time;
using RestSharp;

namespace AlviVel.Common.Client.Rest
{
    public class LegacyApiResponseHandler : IResponseHandler<IRestResponse>
    {
        private const string HandleHeadNullMessage =
            "[NullGuard] Return value of method 'AlviVel.Common.Client.Results.HeadResult AlviVel.Common.Client.Rest.LegacyApiResponseHandler::HandleHead(RestSharp.IRestResponse)' is null.";

        private readonly ILogger _logger;

        /// <summary>
        /// Rejects a null logger, so _logger is non-null in both methods.
        /// </summary>
        public LegacyApiResponseHandler(ILogger logger) => 
            _logger = logger ?? throw new ArgumentNullException(nameof(logger),
                "[NullGuard] logger is null.");

        /// <summary>
        /// Virtual, so a subclass can change the HEAD mapping.
        /// </summary>
        public virtual AlviVel.Common.Client.Results.HeadResult HandleHead(IRestResponse response)
        {
            if (response == null)
                throw new ArgumentNullException(nameof(response),
                    "[NullGuard] response is null.");

            _logger.Log(LogEntry.Debug(this, LogData.Create("HandleHead: ", response)));
            // The header name must match exactly and case-sensitively, so "last-modified" is not
            // found. Two headers with this name make SingleOrDefault throw
            // InvalidOperationException.
            var lastModOutHeader = response.Headers.SingleOrDefault(h => h.Name.Equals("Last-Modified"));

            // A missing or unparsable header throws only for successful or 304 replies; other
            // failed HEAD replies do not need this header.
            var needsLastMod = response.IsSuccessful || response.StatusCode == HttpStatusCode.NotModified;
            if (needsLastMod && lastModOutHeader == null)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create("No last modified contained in headers", response)));
                throw new InvalidOperationException("No last modified contained in headers");
            }

            // When the header is absent on a reply that does not need it, an empty string is
            // parsed and the TryParse outcome is ignored, because only the 2xx and 304 branches
            // below use lastMod.
            if (!UtcTime.TryParse(lastModOutHeader?.Value?.ToString() ?? string.Empty, out var lastMod) && needsLastMod)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create("Unable to parse utc time from head response", response)));
                throw new InvalidOperationException("Unable to parse utc time from head response");
            }

            // Checked before 304 because RestSharp counts only 2xx codes with a completed transfer
            // as successful.
            if (response.IsSuccessful)
                return With(HeadResult.Modified(lastMod, response.ResponseUri)) ??
                       throw new InvalidOperationException(HandleHeadNullMessage);

            if (response.StatusCode == HttpStatusCode.NotModified)
                return With(HeadResult.NotModified(lastMod, response.ResponseUri)) ??
                       throw new InvalidOperationException(HandleHeadNullMessage);

            // A failed HEAD reply, such as a 404 without the header, is logged at Warn with its
            // exception, or with a placeholder exception when RestSharp gave none. It still
            // returns NotModified with UtcTime.Undefined rather than throwing.
            var ex = response.ErrorException ?? new Exception("An unknown error occurred while parsing head response 'RestSharpHttpClient'.");
            _logger.Log(LogEntry.Warn(this, LogData.Create(ex, response)));

            return With(HeadResult.NotModified(UtcTime.Undefined, response.ResponseUri)) ??
                   throw new InvalidOperationException(HandleHeadNullMessage);

            // Copies every response header into the result, overwriting any entry already stored
            // under the same key; it uses the response captured from the enclosing method.
            HeadResult With(HeadResult result)
            {
                foreach (var header in RestResponseExtensions.GetHeaders(response))
                {
                    result.Headers[header.Key] = header.Value;
                }
                return result;
            }
        }

        /// <summary>
        /// Has four outcomes: success gives text content; failure without an exception but with a
        /// body gives FailedWithContent; failure with neither an exception nor a body gives an
        /// UnknownError failure; failure with an exception gives an exception failure.
        /// </summary>
        public AlviVel.Common.Client.Results.HttpResult Handle(IRestResponse response)
        {
            if (response == null) throw new ArgumentNullException(nameof(response), "[NullGuard] response is null.");

            _logger.Log(LogEntry.Debug(this, LogData.Create($"Service response [{response.StatusCode}] - {response.ResponseUri}:")));

            if (response.IsSuccessful)
            {
                var headers = RestResponseExtensions.GetHeaders(response);

                return AlviVel.Common.Client.Results.HttpResult.Success(response.Content, response.StatusCode, response.ResponseUri, headers) ?? throw new InvalidOperationException(
                    "[NullGuard] Return value of method 'AlviVel.Common.Client.Results.HttpResult AlviVel.Common.Client.Rest.LegacyApiResponseHandler::Handle(RestSharp.IRestResponse)' is null.");
            }

            // For a failure without a RestSharp exception, a non-empty body is kept as the error
            // payload, so BodyContainsError becomes true.
            if (!response.IsSuccessful && response.ErrorException == null)
            {
                if (!string.IsNullOrEmpty(response.Content))
                {
                    _logger.Log(LogEntry.Debug(this, LogData.Create("Result did not indicates success:", response.Content, response.StatusCode)));

                    return AlviVel.Common.Client.Results.HttpResult.FailedWithContent(response.Content,
                            response.StatusCode, response.ResponseUri) ?? throw new InvalidOperationException(
                        "[NullGuard] Return value of method 'AlviVel.Common.Client.Results.HttpResult AlviVel.Common.Client.Rest.LegacyApiResponseHandler::Handle(RestSharp.IRestResponse)' is null.");
                }

                _logger.Log(LogEntry.Debug(this,
                    LogData.Create("Result did not indicates success:", response.StatusCode)));

                // An empty or null body leaves only the status to go on, so a fixed UnknownError
                // definition is used.
                return AlviVel.Common.Client.Results.HttpResult.Failure(new ErrorDefinition("UnknownError", "Unknown error"), response.StatusCode,
                        response.ResponseUri) ?? throw new InvalidOperationException(
                    "[NullGuard] Return value of method 'AlviVel.Common.Client.Results.HttpResult AlviVel.Common.Client.Rest.LegacyApiResponseHandler::Handle(RestSharp.IRestResponse)' is null.");
            }

            var exception = response.ErrorException ??
                            new Exception("An unknown error occurred in 'LegacyApiResponseHandler'.");

            // Exception failures are logged only at Debug here, unlike the Warn level that
            // HandleHead uses.
            _logger.Log(LogEntry.Debug(this, LogData.Create(exception, response)));

            return AlviVel.Common.Client.Results.HttpResult.Failure(new ExceptionErrorDefinition(exception), response.StatusCode, response.ResponseUri) ?? throw new InvalidOperationException(
                "[NullGuard] Return value of method 'AlviVel.Common.Client.Results.HttpResult AlviVel.Common.Client.Rest.LegacyApiResponseHandler::Handle(RestSharp.IRestResponse)' is null.");
        }
    }
}
