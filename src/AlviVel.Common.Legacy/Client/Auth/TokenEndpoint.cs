using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using AlviVel.Common.Legacy.Logging;
using AlviVel.Common.Time;
using Newtonsoft.Json.Linq;

namespace AlviVel.Common.Legacy.Client.Auth
{
    /// <summary>
    /// The identity server's OAuth token endpoint, shared by sign-in and token renewal.
    /// </summary>
    internal static class TokenEndpoint
    {
        /// <summary>
        /// Posts the form to connect/token. A refused request gives null. The access token is a
        /// JWT whose payload is read without checking its signature: "exp" (unix seconds) becomes
        /// the expiry and "sub" the auth id. A server that sends no new refresh token leaves the
        /// previous one in use.
        /// </summary>
        public static async Task<IAuthCredentials> RequestToken(
            HttpClient authHttpClient,
            IEnumerable<KeyValuePair<string, string>> form,
            string previousRefreshToken,
            ILogger logger,
            object caller)
        {
            var response = await authHttpClient.PostAsync($"{authHttpClient.BaseAddress}connect/token", new FormUrlEncodedContent(form));
            var body = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
            {
                logger.Log(LogEntry.Debug(caller, LogData.Create("Token request didn't indicate success: ", response.StatusCode, body)));
                return null;
            }

            var json = JObject.Parse(body);
            var accessToken = json.Value<string>("access_token");
            var claims = ReadJwtPayload(accessToken);

            return new AuthCredentials(
                accessToken,
                UtcTime.FromUnixTime(claims.Value<long>("exp")),
                json.Value<string>("refresh_token") ?? previousRefreshToken,
                Guid.Parse(claims.Value<string>("sub")));
        }

        private static JObject ReadJwtPayload(string jwt)
        {
            // The payload is the middle part, base64url-encoded without padding.
            var payload = jwt.Split('.')[1].Replace('-', '+').Replace('_', '/');
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            return JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
        }
    }
}
