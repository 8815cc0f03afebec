/*
 * Holds a bearer access token from a client-credentials token response. Newtonsoft.Json builds it
 * through the constructor from the access_token field. It supplies the Authorization header value
 * and can read the token's expiry by treating the token as a JWT and decoding its middle segment.
 * Parse turns raw response text into an instance: it checks the text, deserialises it with the
 * supplied deserialiser, and checks the token again.
 */
using System;
using System.Text;
using AlviVel.Common.Extensions;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlviVel.Common.Client.Auth
{
    /// <summary>
    /// Access token from the client-credentials flow, read from JSON as access_token; there is no
    /// refresh token.
    /// </summary>
    public class ClientCredentialsAuthCredentials : IClientCredentialsAuthCredentials
    {
        private readonly string _accessToken;

        [JsonConstructor]
        public ClientCredentialsAuthCredentials(string accessToken)
        {
            // These guards also run during JSON deserialisation, because the marked constructor is
            // the one used, so a null token never gets into an instance.
            if (accessToken == null) throw new ArgumentNullException(nameof(accessToken));

            accessToken.ThrowIfEmpty();
            _accessToken = accessToken;
        }

        [JsonProperty("access_token")]
        public string AccessToken => _accessToken;

        [JsonIgnore]
        public NonEmptyString AuthorizationHeaderValue => new NonEmptyString($"Bearer {AccessToken}");

        /// <summary>
        /// Reads the "exp" claim of the token payload as Unix seconds.
        /// </summary>
        public UtcTime ExtractExpiryFromToken(IDeserialise deserialiser)
        {
            if (deserialiser == null) throw new ArgumentNullException(nameof(deserialiser));

            // The payload is the second dot-separated segment, so a token without a dot makes the
            // [1] index throw.
            var encodedBody = AccessToken.Split('.')[1];
            // Base64url drops trailing '=' characters. Length times three, modulo four, gives the
            // count to restore. For example, a length of 10 gives 30 % 4 = 2, so the segment is
            // padded to 12.
            var padding = encodedBody.Length * 3 % 4;
            // Swaps the base64url characters back to the standard base64 alphabet before padding
            // and decoding.
            var buffer = Convert.FromBase64String(encodedBody.Replace('-', '+').Replace('_', '/').PadRight(encodedBody.Length + padding, '='));
            var payload = deserialiser.Deserialise<JObject>(Encoding.UTF8.GetString(buffer, 0, buffer.Length));

            // "exp" is taken as whole seconds since the Unix epoch.
            return UtcTime.FromUnixTime((long)payload["exp"]);
        }

        public static IClientCredentialsAuthCredentials Parse(string content, IDeserialise deserialiser)
        {
            if (content == null) throw new ArgumentNullException(nameof(content));
            if (deserialiser == null) throw new ArgumentNullException(nameof(deserialiser));

            content.ThrowIfEmpty();
            var authCredentials = deserialiser.Deserialise<ClientCredentialsAuthCredentials>(content);
            authCredentials.AccessToken.ThrowIfEmpty();

            return authCredentials;
        }

        public override string ToString() => Stringify.Class(this);
    }
}
