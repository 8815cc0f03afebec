/*
 * Holds an access/refresh token pair that maps to JSON as access_token and refresh_token and
 * yields a Bearer Authorization header. Expiry and the subject id are read by decoding the JWT
 * payload of the access token on every call, with no caching. RefreshAccessToken uses IsExpired to
 * decide whether to call the auth API. A successful refresh raises AccessTokensRefreshed and
 * returns new credentials, and this instance keeps its readonly tokens. Equality and hashing
 * compare both token strings.
 */
using System;
using System.Text;
using AlviVel.Common.Extensions;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace AlviVel.Common.Client.Auth
{
    public class BearerTokenAuthCredentials : ITokenAuthCredentials, IHttpAuthCredentials
    {
        private readonly string _accessToken;
        private readonly string _refreshToken;

        /// <summary>
        /// Raised whenever the access token is refreshed.
        /// </summary>
        public event EventHandler<RefreshedAccessTokenEventArgs>? AccessTokensRefreshed;

        /// <summary>
        /// Null or empty tokens are rejected here, so every instance holds two non-empty strings.
        /// </summary>
        [JsonConstructor]
        public BearerTokenAuthCredentials(string accessToken, string refreshToken)
        {
            if (accessToken == null)
            {
                throw new ArgumentNullException("accessToken", "[NullGuard] accessToken is null.");
            }

            if (refreshToken == null)
            {
                throw new ArgumentNullException("refreshToken", "[NullGuard] refreshToken is null.");
            }

            accessToken.ThrowIfEmpty();
            refreshToken.ThrowIfEmpty();
            _accessToken = accessToken;
            _refreshToken = refreshToken;
        }

        [JsonProperty("access_token")]
        public string AccessToken
        {
            get
            {
                return _accessToken ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.Client.Auth.BearerTokenAuthCredentials::AccessToken()' is null.");
            }
        }

        [JsonProperty("refresh_token")]
        public string RefreshToken
        {
            get
            {
                return _refreshToken ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.Client.Auth.BearerTokenAuthCredentials::RefreshToken()' is null.");
            }
        }

        /// <summary>
        /// Kept out of serialised JSON so that only the two token properties round-trip.
        /// </summary>
        [JsonIgnore]
        public NonEmptyString AuthorizationHeaderValue
        {
            get
            {
                var returnValue = new NonEmptyString($"Bearer {AccessToken}");
                if (returnValue == null)
                {
                    throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Support.Naming.NonEmptyString AlviVel.Common.Client.Auth.BearerTokenAuthCredentials::AuthorizationHeaderValue()' is null.");
                }

                return returnValue;
            }
        }

        public UtcTime ExtractExpiryFromToken(IDeserialise deserialiser)
        {
            if (deserialiser == null)
            {
                throw new ArgumentNullException("deserialiser", "[NullGuard] deserialiser is null.");
            }

            var decodedJson = ParseAccessToken(deserialiser);
            // The payload's exp claim is cast to long and converted with UtcTime.FromUnixTime. A
            // missing or non-numeric claim makes the cast throw.
            var returnValue = UtcTime.FromUnixTime((long)decodedJson["exp"]);
            if (returnValue == null)
            {
                throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Time.UtcTime AlviVel.Common.Client.Auth.BearerTokenAuthCredentials::ExtractExpiryFromToken(AlviVel.Common.Shared.Serialisation.IDeserialise)' is null.");
            }

            return returnValue;
        }

        public Guid ExtractAuthIdFromToken(IDeserialise deserialiser)
        {
            if (deserialiser == null)
            {
                throw new ArgumentNullException("deserialiser", "[NullGuard] deserialiser is null.");
            }

            var decodedJson = ParseAccessToken(deserialiser);
            // The sub claim must exist and be a Guid string such as
            // "3f2504e0-4f89-11d3-9a0c-0305e82c3301", otherwise this throws.
            return new Guid(decodedJson["sub"].ToString());
        }

        public static ITokenAuthCredentials Parse(string content, ILogger logger, IDeserialise deserialiser)
        {
            if (content == null)
            {
                throw new ArgumentNullException("content", "[NullGuard] content is null.");
            }

            if (logger == null)
            {
                throw new ArgumentNullException("logger", "[NullGuard] logger is null.");
            }

            if (deserialiser == null)
            {
                throw new ArgumentNullException("deserialiser", "[NullGuard] deserialiser is null.");
            }

            content.ThrowIfEmpty();
            // The content is deserialised into this concrete type, so the value returned through
            // the interface is always a BearerTokenAuthCredentials.
            var authCredentials = deserialiser.Deserialise<BearerTokenAuthCredentials>(content);

            authCredentials.AccessToken.ThrowIfEmpty();
            authCredentials.RefreshToken.ThrowIfEmpty();

            if (authCredentials == null)
            {
                throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Client.Auth.ITokenAuthCredentials AlviVel.Common.Client.Auth.BearerTokenAuthCredentials::Parse(System.String,AlviVel.Common.Logging.ILogger,AlviVel.Common.Shared.Serialisation.IDeserialise)' is null.");
            }

            return authCredentials;
        }

        public bool IsExpired(ITimeNow timeNow, IDeserialise deserialiser)
        {
            if (timeNow == null)
            {
                throw new ArgumentNullException("timeNow", "[NullGuard] timeNow is null.");
            }

            if (deserialiser == null)
            {
                throw new ArgumentNullException("deserialiser", "[NullGuard] deserialiser is null.");
            }

            // Only an expiry strictly earlier than now counts as expired, so a token whose exp
            // equals the current time is still valid. Each call decodes the token again.
            return ExtractExpiryFromToken(deserialiser) < timeNow.UtcNow;
        }

        public async Task<Result<ITokenAuthCredentials>> RefreshAccessToken(
            IAuthApi authApi,
            ITimeNow timeNow,
            IDeserialise deserialise,
            ILogger logger)
        {
            if (authApi == null) throw new ArgumentNullException("authApi", "[NullGuard] authApi is null.");
            if (timeNow == null) throw new ArgumentNullException("timeNow", "[NullGuard] timeNow is null.");
            if (deserialise == null) throw new ArgumentNullException("deserialise", "[NullGuard] deserialise is null.");
            if (logger == null) throw new ArgumentNullException("logger", "[NullGuard] logger is null.");


            // A token that has not expired is not sent to the API. A new instance with the same
            // tokens is returned and no event is raised.
            if (!IsExpired(timeNow, deserialise))
            {
                logger.Log(LogEntry.Debug(this, LogData.Create("Refresh token called redundantly", this)));
                return Result<ITokenAuthCredentials>.Success(new BearerTokenAuthCredentials(AccessToken, RefreshToken));
            }

            // The current credentials, including the refresh token, are passed to the auth API.
            var refreshResult = await authApi.RefreshToken(this);

            if (refreshResult.Succeeded)
            {
                var newAuthCredentials = refreshResult.Data.Value;
                // Subscribers are told before the result is returned, so they can store the new
                // tokens while this object keeps the old ones.
                AccessTokensRefreshed?.Invoke(this, new RefreshedAccessTokenEventArgs(newAuthCredentials));

                return Result<ITokenAuthCredentials>.Success(newAuthCredentials);
            }
            else
            {
                // A failed refresh result is passed through unchanged, and the event is not
                // raised.
                return refreshResult;
            }
        }

        public override string ToString() => Stringify.Class(this) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.String AlviVel.Common.Client.Auth.BearerTokenAuthCredentials::ToString()' is null.");

        public override bool Equals(object obj)
        {
            // A null argument throws ArgumentNullException rather than returning false.
            if (obj == null)
            {
                throw new ArgumentNullException("obj", "[NullGuard] obj is null.");
            }

            var authCredentials = obj as BearerTokenAuthCredentials;

            // Any object that is not a BearerTokenAuthCredentials compares unequal. Otherwise both
            // tokens must match under ordinal string comparison.
            return
                authCredentials != null &&
                authCredentials.AccessToken.Equals(AccessToken) &&
                authCredentials.RefreshToken.Equals(RefreshToken);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply by 397 wrap on overflow instead of throwing under
            // checked arithmetic. The hash uses the same two strings as Equals, so equal objects
            // hash alike.
            unchecked
            {
                return ((AccessToken != null ? AccessToken.GetHashCode() : 0) * 397) ^ (RefreshToken != null ? RefreshToken.GetHashCode() : 0);
            }
        }

        private JObject ParseAccessToken(IDeserialise deserialiser)
        {
            // A JWT is header.payload.signature, and parts[1] is the payload. A token with no '.'
            // throws here.
            var parts = AccessToken.Split('.');
            var encodedBody = parts[1];
            // Number of '=' to pad: length 10 gives 30 % 4 = 2 (to 12), length 11 gives 1, and
            // length 12 gives 0.
            var length = encodedBody.Length * 3 % 4;
            // Maps the base64url characters '-' and '_' to standard Base64 before decoding.
            var buffer = Convert.FromBase64String(encodedBody.Replace('-', '+').Replace('_', '/').PadRight(encodedBody.Length + length, '='));
            var decodedBodyJson = Encoding.UTF8.GetString(buffer, 0, buffer.Length);

            // The decoded UTF-8 payload is parsed into a JObject so that claims can be read by
            // name.
            return deserialiser.Deserialise<JObject>(decodedBodyJson);
        }
    }
}
