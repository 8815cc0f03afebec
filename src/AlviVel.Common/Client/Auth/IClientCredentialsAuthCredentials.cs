/*
 * Credentials obtained through the client-credentials flow. The access token may be null, and
 * expiry is extracted from the token using a supplied deserialiser.
 */
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Time;

namespace AlviVel.Common.Client.Auth
{
    public interface IClientCredentialsAuthCredentials : IHttpAuthCredentials
    {
        string? AccessToken { get;  }

        UtcTime ExtractExpiryFromToken(IDeserialise deserialiser);
    }
}
