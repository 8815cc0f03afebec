/*
 * Read-only tokens, UTC access-token expiry and auth id carried by AuthResponse.
 */
using AlviVel.Common.Time;

namespace AlviVel.Common.Legacy.Client.Auth
{
    public interface IAuthCredentials {
        string AccessToken { get; }
        UtcTime AccessTokenExpiryUtc { get; }
        string RefreshToken { get; }
        System.Guid AuthId { get; }
    }
}
