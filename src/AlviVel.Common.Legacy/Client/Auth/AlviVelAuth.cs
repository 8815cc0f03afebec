/*
 * Sends account requests (registration, verification, code reissue, verified-status check and
 * password reset) to fixed accountapi paths on the identity server and turns the replies into
 * AuthResponse values. Each call goes through DoRequest, which logs and rethrows transport
 * failures, so non-success statuses come back as responses rather than exceptions. On success most
 * methods return credentials carrying only the AuthId. On failure they log at debug level and
 * deserialize the body as a list of AuthError. Only ReissueCode falls back when that body is not
 * valid JSON.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using AlviVel.Common.Legacy.Logging;

namespace AlviVel.Common.Legacy.Client.Auth
{
    public class AlviVelAuth : IAlviVelAuth
    {
        private readonly string _registerEndpoint;
        private readonly string _verifyEndpoint;
        private readonly string _resetEndpoint;
        private readonly string _reissueCodeEndpoint;

        private readonly HttpClient _httpClient;
        private readonly ILogger _logger;

        public AlviVelAuth(HttpClient httpClient, ILogger logger)
        {
            _httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));

            // Paths are appended to the base address text as it is, so the base should end in "/":
            // a base ending "/id/" yields ".../id/accountapi/register", while one ending "/id"
            // would yield ".../idaccountapi/register".
            if (string.IsNullOrEmpty(httpClient.BaseAddress.ToString())) throw new ArgumentNullException(nameof(httpClient.BaseAddress));
            _registerEndpoint = $"{httpClient.BaseAddress}accountapi/register";
            _verifyEndpoint = $"{httpClient.BaseAddress}accountapi/verify";
            _reissueCodeEndpoint = $"{httpClient.BaseAddress}accountapi/reissuecode";
            _resetEndpoint = $"{httpClient.BaseAddress}accountapi/resetpassword";
        }

        /// <summary>
        /// The endpoints take form-encoded fields, and the email is sent under the field name
        /// "username".
        /// </summary>
        public async Task<AuthResponse> Register(string email, string password)
        {
            if (string.IsNullOrEmpty(email)) throw new ArgumentNullException(nameof(email));
            if (string.IsNullOrEmpty(password)) throw new ArgumentNullException(nameof(password));

            var content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", email),
                new KeyValuePair<string, string>("password", password)
            });

            var responseMessage = await DoRequest(() => _httpClient.PostAsync(_registerEndpoint, content));
            if (responseMessage.IsSuccessStatusCode)
            {
                var resultContent = await responseMessage.Content.ReadAsStringAsync();
                // A successful body must be a flat JSON object of strings with a "userid" key
                // holding a GUID. A missing key or a malformed GUID throws instead of returning an
                // error response.
                var json = JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, string>>(resultContent);
                var credentials = new AuthCredentials {AuthId = new Guid(json["userid"])};
                return AuthResponse.Success(credentials);
            }

            _logger.Log(LogEntry.Debug(this, LogData.Create($"Register res didn't indicate success: ", responseMessage)));

            // Error bodies are read the same way for every failure status; a body that is not a
            // JSON array of AuthError throws a JsonException here.
            var loginResult = await responseMessage.Content.ReadAsStringAsync();
            var errors = JsonConvert.DeserializeObject<IEnumerable<AuthError>>(loginResult);
            return AuthResponse.Error(errors);
        }

        public async Task<AuthResponse> Verify(Guid authId, string code)
        {
            if (authId == Guid.Empty) throw new ArgumentException("Auth Id cannot be null or empty GUID", nameof(authId));
            if (string.IsNullOrEmpty(code)) throw new ArgumentNullException(nameof(code));

            // FormUrlEncodedContent is used only to encode the query string, giving
            // "userId=<hyphenated GUID>&code=<url-encoded code>".
            var builder = new UriBuilder(_verifyEndpoint);
            var query = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("userId", authId.ToString("D")),
                new KeyValuePair<string, string>("code", code)
            });

            builder.Query = await query.ReadAsStringAsync();
            var result = await DoRequest(() => _httpClient.GetAsync(builder.ToString()));

            // A successful verification returns the caller's own authId; nothing is read from the
            // response body.
            if (result.IsSuccessStatusCode)
            {
                var credentials = new AuthCredentials { AuthId = authId };
                return AuthResponse.Success(credentials);
            }

            _logger.Log(LogEntry.Debug(this, LogData.Create($"Verify res didn't indicate success: ", result)));

            var resultContent = await result.Content.ReadAsStringAsync();
            var errors = JsonConvert.DeserializeObject<IEnumerable<AuthError>>(resultContent);
            return AuthResponse.Error(errors);
        }

        public async Task<AuthResponse> ReissueCode(Guid authId)
        {
            if (authId == Guid.Empty) throw new ArgumentException("Auth ID cannot be null or empty", nameof(authId));

            var content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("userId", authId.ToString("D"))
            });

            var result = await DoRequest(() => _httpClient.PostAsync(_reissueCodeEndpoint, content));
            if (result.IsSuccessStatusCode)
            {
                var credentials = new AuthCredentials { AuthId = authId };
                return AuthResponse.Success(credentials);
            }

            _logger.Log(LogEntry.Debug(this, LogData.Create($"ReissueCode res didn't indicate success: ", result)));
            var resultContent = await result.Content.ReadAsStringAsync();
            // Unlike the other methods, a body that fails to parse becomes a single ParseError
            // whose description is the exception text.
            try
            {
                var errors = JsonConvert.DeserializeObject<IEnumerable<AuthError>>(resultContent);
                return AuthResponse.Error(errors);
            }
            catch (Newtonsoft.Json.JsonException e)
            {
                _logger.Log(LogEntry.Debug(this, LogData.Create(e)));
                var errors = new List<AuthError> { new AuthError { Code = AuthErrorCode.ParseError, Description = e.ToString() } };
                return AuthResponse.Error(errors);
            }
        }

        /// <summary>
        /// Sends HEAD to the same verify endpoint with only userId, so the answer rests on the
        /// status code alone. Any non-success status yields an error response with an empty error
        /// list, and no body is read.
        /// </summary>
        public async Task<AuthResponse> IsUserVerified(Guid authId)
        {
            if (authId == Guid.Empty) throw new ArgumentException("Auth ID cannot be null or empty GUID", nameof(authId));

            var builder = new UriBuilder(_verifyEndpoint);
            var query = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("userId", authId.ToString("D"))
            });

            builder.Query = await query.ReadAsStringAsync();
            var result = await DoRequest(() => _httpClient.SendAsync(new HttpRequestMessage(HttpMethod.Head, builder.ToString())));

            if (result.IsSuccessStatusCode)
            {
                var credentials = new AuthCredentials { AuthId = authId };
                return AuthResponse.Success(credentials);
            }

            return AuthResponse.Error(new List<AuthError>());
        }

        public async Task<AuthResponse> ResetPassword(string email)
        {
            if (string.IsNullOrEmpty(email)) throw new ArgumentNullException(nameof(email));

            var content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", email)
            });

            var result = await DoRequest(() => _httpClient.PostAsync(_resetEndpoint, content));
            if (result.IsSuccessStatusCode)
            {
                // No credentials are passed back from a reset; the caller only learns that the
                // request succeeded.
                return AuthResponse.Success();
            }

            _logger.Log(LogEntry.Debug(this, LogData.Create($"ResetPassword res didn't indicate success: ", result)));
            var resultContent = await result.Content.ReadAsStringAsync();
            var errors = JsonConvert.DeserializeObject<IEnumerable<AuthError>>(resultContent);
            return AuthResponse.Error(errors);
        }

        /// <summary>
        /// Wrapping each request logs transport failures in one place. Only HttpRequestException is
        /// logged before the rethrow, so other exceptions, such as cancellations from the client
        /// timeout, pass up unlogged.
        /// </summary>
        private async Task<HttpResponseMessage> DoRequest(Func<Task<HttpResponseMessage>> req)
        {
            HttpResponseMessage res;
            try
            {
                res = await req();
            }
            catch (HttpRequestException ex)
            {
                _logger.Log(LogEntry.Debug(this, LogData.Create(ex)));
                throw;
            }

            return res;
        }
    }
}
