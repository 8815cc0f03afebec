/*
 * Wraps an HTTP account service to register users, verify them with a code, reissue that code,
 * check whether a user is verified and reset a password. The constructor builds the endpoint URLs
 * once from the client's base address. Each public method checks its arguments, sends form data or
 * a query string through DoRequest, and maps the status code to an AuthResponse. Failures other
 * than the verification check usually log the response and read the body as a JSON list of
 * AuthError. Transport exceptions escape to the caller after DoRequest logs them.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using AlviVel.Common.Legacy.Client.Auth;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Extensions;

namespace AlviVel.Common.Client.Auth.Legacy {
    public class AlviVelAuth : IAlviVelAuth {
        private readonly string _registerEndpoint;
        private readonly string _verifyEndpoint;
        private readonly string _resetEndpoint;
        private readonly string _reissueCodeEndpoint;
        private readonly HttpClient _httpClient;
        private readonly ILogger _logger;

        public AlviVelAuth(HttpClient httpClient, ILogger logger) {
            _httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));

            if(string.IsNullOrEmpty(httpClient.BaseAddress.ToString())) {
                throw new ArgumentNullException(nameof(httpClient.BaseAddress));
            }

            _registerEndpoint = $"{httpClient.BaseAddress}accountapi/register";
            _verifyEndpoint = $"{httpClient.BaseAddress}accountapi/verify";
            _reissueCodeEndpoint = $"{httpClient.BaseAddress}accountapi/reissuecode";
            _resetEndpoint = $"{httpClient.BaseAddress}accountapi/resetpassword";
        }

        public async Task<AuthResponse> Register(string email, string password) {
            if(string.IsNullOrEmpty(email)) {
                throw new ArgumentNullException(nameof(email));
            }

            if(string.IsNullOrEmpty(password)) {
                throw new ArgumentNullException(nameof(password));
            }

            var content = new FormUrlEncodedContent(new[] {
                new KeyValuePair<string?, string?>("username", email),
                new KeyValuePair<string?, string?>("password", password)
            });

            // The content is built before the lambda, and DoRequest invokes the lambda only once.
            var res = await DoRequest(() => _httpClient.PostAsync(_registerEndpoint, content));
            if(res.IsSuccessStatusCode) {
                var resStr = await res.Content.ReadAsStringAsync();
                // The success body must be a JSON object with string values. A missing "userid"
                // key throws KeyNotFoundException, and a value that is not a GUID throws
                // FormatException.
                var values = JsonConvert.DeserializeObject<Dictionary<string, string>>(resStr);

                return AuthResponse.Success(new AuthCredentials { AuthId = new Guid(values["userid"]) });
            } else {
                _logger.Log(LogEntry.Debug(this,
                    LogData.Create("Register res didn't indicate success: ", res)));
                var resStr = await res.Content.ReadAsStringAsync();
                // A body that is not valid JSON makes the deserializer throw out of this method,
                // unlike ReissueCode, which turns that case into an error response.
                return AuthResponse.Error(JsonConvert.DeserializeObject<IEnumerable<AuthError>>(resStr));
            }
        }

        public async Task<AuthResponse> Verify(Guid authId, string code) {
            if(authId == Guid.Empty) {
                throw new ArgumentException("Auth Id cannot be null or empty GUID", nameof(authId));
            }

            if(string.IsNullOrEmpty(code)) {
                throw new ArgumentNullException(nameof(code));
            }

            var uriBuilder = new UriBuilder(_verifyEndpoint);

            // FormUrlEncodedContent is used here only to produce an encoded query string. For
            // example, code "a b" becomes "code=a+b" after the hyphenated userId pair.
            var query = new FormUrlEncodedContent(new[] {
                new KeyValuePair<string?, string?>("userId", authId.ToString("D")),
                new KeyValuePair<string?, string?>("code", code)
            });
            uriBuilder.Query = await query.ReadAsStringAsync();

            // Verification is a GET with userId and code, while IsUserVerified sends HEAD to the
            // same endpoint without a code.
            var res = await DoRequest(() => _httpClient.GetAsync(uriBuilder.ToString()));
            if(res.IsSuccessStatusCode) {
                return AuthResponse.Success(new AuthCredentials { AuthId = authId });
            } else {
                _logger.Log(LogEntry.Debug(this,
                    LogData.Create("Verify res didn't indicate success: ", res)));
                var resStr = await res.Content.ReadAsStringAsync();
                return AuthResponse.Error(JsonConvert.DeserializeObject<IEnumerable<AuthError>>(resStr));
            }
        }

        public async Task<AuthResponse> ReissueCode(Guid authId) {
            if(authId == Guid.Empty) {
                throw new ArgumentException("Auth ID cannot be null or empty", nameof(authId));
            }

            var content = new FormUrlEncodedContent(new[] {
                new KeyValuePair<string?, string?>("userId", authId.ToString("D"))
            });

            var res = await DoRequest(() => _httpClient.PostAsync(_reissueCodeEndpoint, content));
            if(res.IsSuccessStatusCode) {
                return AuthResponse.Success(new AuthCredentials { AuthId = authId });
            } else {
                _logger.Log(LogEntry.Debug(this,
                    LogData.Create("ReissueCode res didn't indicate success: ", res)));
                var resStr = await res.Content.ReadAsStringAsync();

                // A body of JSON null deserializes to null, so it is rethrown as
                // JsonSerializationException, which derives from JsonException. The same catch
                // therefore handles both malformed and empty error bodies.
                try {
                    var errors = JsonConvert.DeserializeObject<IEnumerable<AuthError>>(resStr)
                        ?? throw new JsonSerializationException("Failure body held no errors.");
                    return AuthResponse.Error(errors);
                } catch(JsonException e) {
                    _logger.Log(LogEntry.Debug(this, LogData.Create(e)));
                    // Callers get a single UnexpectedServiceError whose description holds the full
                    // exception text.
                    return AuthResponse.Error(new List<AuthError> {
                        new AuthError() {
                            Code = AuthErrorCode.UnexpectedServiceError,
                            Description = e.ToString()
                        }
                    });
                }
            }
        }

        public async Task<AuthResponse> IsUserVerified(Guid authId) {
            if(authId == Guid.Empty) {
                throw new ArgumentException("Auth ID cannot be null or empty GUID", nameof(authId));
            }

            var uriBuilder = new UriBuilder(_verifyEndpoint);

            var query = new FormUrlEncodedContent(new[] {
                new KeyValuePair<string?, string?>("userId", authId.ToString("D"))
            });
            uriBuilder.Query = await query.ReadAsStringAsync();

            // Only the status code matters here, since a HEAD response carries no body to parse.
            var res = await DoRequest(() => _httpClient.SendAsync(new HttpRequestMessage(HttpMethod.Head, uriBuilder.ToString())));

            if(res.IsSuccessStatusCode) {
                return AuthResponse.Success(new AuthCredentials { AuthId = authId });
            } else {
                // Any non-success status, such as unverified or unknown user, yields an error with
                // an empty list and no log entry.
                return AuthResponse.Error(new List<AuthError>());
            }
        }

        public async Task<AuthResponse> ResetPassword(string email) {
            if(string.IsNullOrEmpty(email)) {
                throw new ArgumentNullException(nameof(email));
            }

            var content = new FormUrlEncodedContent(new[] {
                new KeyValuePair<string?, string?>("username", email)
            });

            var res = await DoRequest(() => _httpClient.PostAsync(_resetEndpoint, content));
            if(res.IsSuccessStatusCode) {
                // A successful reset carries no credentials, because the service response is not
                // read.
                return AuthResponse.Success();
            } else {
                _logger.Log(LogEntry.Debug(this,
                    LogData.Create("ResetPassword res didn't indicate success: ", res)));
                var resStr = await res.Content.ReadAsStringAsync();
                return AuthResponse.Error(JsonConvert.DeserializeObject<IEnumerable<AuthError>>(resStr));
            }
        }

        /// <summary>
        /// Only HttpRequestException is logged, and it is rethrown with "throw;" to keep its stack
        /// trace. Other exceptions, such as a timeout's TaskCanceledException, pass through
        /// unlogged. Non-success status codes come back as normal responses for the caller to
        /// inspect.
        /// </summary>
        private async Task<HttpResponseMessage> DoRequest(Func<Task<HttpResponseMessage>> req) {
            try {
                return await req();
            } catch(HttpRequestException e) {
                _logger.Log(LogEntry.Debug(this, LogData.Create(e)));
                throw;
            }
        }
    }
}
