/*
 * Fetches the service status message as plain text from a fixed relative path through the HTTP
 * client. A failed response, a blank or whitespace-only body and any thrown exception all yield
 * Nothing. Only exceptions are logged, so callers cannot tell these cases apart.
 */
using AlviVel.Common.Client.Rest;
using AlviVel.Common.Logging;
using AlviVel.Maybe;

namespace AlviVel.Mobile.Connections.API.ServiceMessage;

public class ServiceMessageApi : IServiceMessageApi
{
    private const string RelativeDirectoryToMessageSource = "/service-status/service-status-message.txt";
    private readonly ILogger _logger;
    private readonly IAlviVelHttpClient _httpClient;

    public ServiceMessageApi(ILogger logger, IAlviVelHttpClient httpClient)
    {
        _logger = logger;
        _httpClient = httpClient;
    }

    public async Task<Maybe<string>> GetServiceMessageContent()
    {
        try
        {
            var response =
                await _httpClient.Get(
                    new Resource(new Uri(RelativeDirectoryToMessageSource, UriKind.Relative)));

            if (response.Failed)
            {
                return Maybe<string>.Nothing;
            }

            // Whitespace-only content counts as no message and falls through to the final Nothing.
            var serviceStatusMessage = response.ContentAsString();
            if (!string.IsNullOrWhiteSpace(serviceStatusMessage))
            {
                return serviceStatusMessage.ToMaybe();
            }
        }
        catch (Exception exception)
        {
            _logger.Log(LogEntry.Error(this, LogData.Create(exception)));
        }

        return Maybe<string>.Nothing;
    }
}
