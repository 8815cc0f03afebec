/*
 * Turns a RestSharp response into an HttpResult: successful responses carry their body, status,
 * URI and headers, while failures are logged and split by whether any HTTP status came back.
 */
using System;
using AlviVel.Common.Logging;
using AlviVel.Common.Client.Results;
using AlviVel.Common.Error.Errors;
using AlviVel.Common.Shared.Error;
using RestSharp;

namespace AlviVel.Common.Client.Rest
{
    /// <summary>
    /// Response handler for Rest Client responses.
    /// </summary>
    public class ServiceApiResponseHandler : BaseApiResponseHandler
    {
        /// <summary>
        /// Initialises an instance of Rest Response Handler.
        /// </summary>
        /// <param name="logger">The <see cref="ILogger"/> of type <see cref="ServiceApiResponseHandler"/>.</param>
        public ServiceApiResponseHandler(ILogger logger)
            : base(logger)
        {
            // The base constructor has already received the logger by the time this check runs.
            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }
        }

        public override HttpResult Handle(IRestResponse response)
        {
            if (response == null)
            {
                throw new ArgumentNullException(nameof(response));
            }
            // Every response is logged at Debug level before the outcome is decided.
            _logger.Log(LogEntry.Debug(this, LogData.Create($"Service response [{response.StatusCode}] - {response.ResponseUri}:")));
            
            if (response.IsSuccessful)
            {
                var headers = response.GetHeaders();
                return HttpResult.Success(response.Content, response.StatusCode, response.ResponseUri, headers);
            }
            
            LogFailResponse(response.StatusCode, response.Content, response.ResponseUri, response.ErrorMessage);
            
            // A status of 0 means no HTTP response was received, so the transport exception is
            // wrapped; any real status, such as 404 or 500, gives a SuccessNotIndicated failure.
            return response.StatusCode != 0
                ? HttpResult.Failure(ClientErrors.SuccessNotIndicated, response.StatusCode, response.ResponseUri)
                : HttpResult.FailedErrorException(new ExceptionErrorDefinition(response.ErrorException), response.StatusCode, response.ResponseUri);
        }
    }
}
