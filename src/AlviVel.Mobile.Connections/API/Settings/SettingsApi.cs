/*
 * Sends a device settings update with a PUT and returns the DeviceSettingsDto deserialised from
 * the response body. Instead of the base Perform helpers, it reads the stored credentials itself,
 * attaches them to the resource and serialises the DTO as a JSON body.
 */
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Client.Rest;
using AlviVel.Common.Client.Rest.Content;
using AlviVel.Common.Client.Service;
using AlviVel.Common.DataTransferObjects;
using AlviVel.Common.Error;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Sdk.ClientApi;

namespace AlviVel.Mobile.Connections.API.Settings;

public class SettingsApi : AlviVelApiBase, ISettingsApi
{
    public SettingsApi(IAlviVelHttpClient httpClient,
        IStored<ITokenAuthCredentials> storedAuthCredentials,
        ISerialisation serialiser,
        ILogger logger) : base(httpClient, storedAuthCredentials, serialiser, logger)
    {
    }

    /// <summary>
    /// The user id comes from the caller rather than from application state. With no stored
    /// credentials the method fails as UserNotAuthorised before any request is sent. An
    /// unsuccessful response returns the HTTP result's error value.
    /// </summary>
    public async Task<Result<DeviceSettingsDto>> UpdateDeviceSettings(Guid userId, DeviceSettingsDto deviceSettingsDto)
    {
        if (!_storedAuthCredentials.HasStoredValue)
            return Result<DeviceSettingsDto>.Failure(Common.Error.Errors.ApiErrors.UserNotAuthorised);

        var credentials = await _storedAuthCredentials.Get();
        var uri = new Uri(RestHandlerEndpoints.UpdateDeviceSettings(userId), UriKind.Relative);
        var resource = Resource.ForHttpAuthCredentials(uri, credentials.Data.Value);
        var result = await _httpClient.Put(resource, JsonBody.From(deviceSettingsDto, _serialiser));

        if (result.Succeeded)
        {
            var stringContent = result.ContentAsString();
            var deviceSettingsDtoResponse = _serialiser.Deserialise<DeviceSettingsDto>(stringContent);
            return Result.Success(deviceSettingsDtoResponse);
        }

        return Result<DeviceSettingsDto>.Failure(result.Error.Value);
    }
}
