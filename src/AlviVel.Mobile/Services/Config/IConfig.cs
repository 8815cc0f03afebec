/*
 * Read-only string settings: base URLs for the API, authentication, the handler, platform assets
 * and several web pages, plus an IoT hub host name and a number of keys and identifiers.
 */
namespace AlviVel.Mobile.Services.Config
{
    public interface IConfig
    {
        string ApiBaseUrl { get; }

        string AuthBaseUrl { get; }

        string HandlerBaseUrl { get; }

        string IoTHubHostName { get; }

        string HockeyAppId { get; }

        string MrGesturesKey { get; }

        string RaygunApiKey { get; }

        string LegacyIoTHubSharedAccessKey { get; }

        string PlatformAssetBaseUrl { get; }

        string AlviVelLifeBaseUrl { get; }

        string AlviVelWebsiteBaseUrl { get; }

        string AlviVelPrizesBaseUrl { get; }

        string ValvoLioecret { get; }
    }
}
