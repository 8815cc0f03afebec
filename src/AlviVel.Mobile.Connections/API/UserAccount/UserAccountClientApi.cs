/*
 * Asks the server to send an account-closure email for the current user, taken from application
 * state. It POSTs an empty JSON body with the stored auth credentials attached. It builds the
 * resource itself rather than using the base Perform helpers, and decodes the response body as a
 * bool.
 */
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Client.Rest;
using AlviVel.Common.Client.Rest.Content;
using AlviVel.Common.Client.Service;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Mobile.State;
using AlviVel.Sdk.ClientApi;

namespace AlviVel.Mobile.Connections.API.UserAccount;

public class UserAccountClientApi : AlviVelApiBase, IUserAccountClientApi
{
    private readonly IApplicationState _applicationState;

    public UserAccountClientApi(IAlviVelHttpClient httpClient,
        IStored<ITokenAuthCredentials> storedAuthCredentials,
        ISerialisation serialiser,
        IApplicationState applicationState,
        ILogger logger) : base(httpClient, storedAuthCredentials, serialiser, logger)
    {
        _applicationState = applicationState;
    }

    /// <summary>
    /// With no stored credentials it returns a UserNotAuthorised failure before any request is
    /// sent. A failed response returns that response's error value. On success it returns the
    /// deserialised bool, which may itself be false.
    /// </summary>
    public async Task<Result<bool>> SendAccountClosureEmail()
    {
        if (!_storedAuthCredentials.HasStoredValue)
            return Result<bool>.Failure(Common.Error.Errors.ApiErrors.UserNotAuthorised);

        var userId = _applicationState.UserId;
        var credentials = (await _storedAuthCredentials.Get()).Data.Value;
        var uri = new Uri(RestHandlerEndpoints.SendAccountClosureEmail(userId), UriKind.Relative);
        var resource = Resource.ForHttpAuthCredentials(uri, credentials);
        var result = await _httpClient.Post(resource, JsonBody.Empty);

        if (result.Succeeded)
        {
            var stringContent = result.ContentAsString();
            var sendAccountClosureEmail = _serialiser.Deserialise<bool>(stringContent);
            return Result.Success(sendAccountClosureEmail);
        }

        return Result<bool>.Failure(result.Error.Value);
    }
}
