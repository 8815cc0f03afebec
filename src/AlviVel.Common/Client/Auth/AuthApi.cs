/*
 * Wraps an identity server's HTTP endpoints for password and client-credentials tokens, token
 * refresh, account registration, verification, code reissue and password reset. Each public method
 * builds a form body or query string against a fixed relative endpoint, sends it through the
 * shared HTTP client and turns the HttpResult into a Result. Token calls go through DoTokenCall,
 * which maps the "error" field of an error body; the register, verify, reissue and reset calls go
 * through HandleResponse, which maps the "code" of the first entry in a list-shaped error body.
 * Both lookups use the same IdentityErrorMap. Every call except IsUserVerified passes through
 * WrappedCall, which throws when a failed result carries no Error. All configuration is fixed in
 * the constructor, so an instance keeps no per-call state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using AlviVel.Common.Client.Results;
using AlviVel.Common.Client.Rest;
using AlviVel.Common.Client.Rest.Content;
using AlviVel.Common.Error.Errors;
using AlviVel.Common.Extensions;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Error;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Support;

namespace AlviVel.Common.Client.Auth
{
    public class AuthApi : IAuthApi
    {
        private readonly IAlviVelHttpClient _httpClient;
        private readonly ILogger _logger;
        private readonly ISerialisation _serialisation;
        private readonly string _clientId;
        private readonly string _clientSecret;
        /// <summary>
        /// Holds the scopes joined with single spaces, e.g. ["openid", "profile"] becomes "openid
        /// profile". An empty sequence gives an empty string, which is still sent as the scope
        /// field.
        /// </summary>
        private readonly string _scope;

        /// <summary>
        /// An empty clientSecret, the default, makes the password and refresh grants omit
        /// client_secret. It also makes GetTokenUsingClientCredentials fail its guard.
        /// </summary>
        public AuthApi(IAlviVelHttpClient httpClient, ILogger logger, string clientId, IEnumerable<string> scopes, ISerialisation serialisation, string clientSecret = "")
        {
            _httpClient = httpClient;
            _logger = logger;
            _clientId = clientId;
            _clientSecret = clientSecret;
            _scope = string.Join(" ", scopes);
            _serialisation = serialisation;
        }

        public async Task<Result<ITokenAuthCredentials>> GetToken(Email email, string password)
        {
            // The guard runs before the body is built, so nothing is sent when it throws.
            password.ThrowIfEmpty(nameof(password));
            
            // The two bodies differ only in the client_secret field, which is included only when a
            // secret was configured.
            var body = string.IsNullOrEmpty(_clientSecret)
                ? new UrlEncodedFormBody()
                    .WithField("grant_type", "password")
                    .WithField("username", email.Full)
                    .WithField("password", password)
                    .WithField("client_id", _clientId)
                    .WithField("scope", _scope)
                : new UrlEncodedFormBody()
                    .WithField("grant_type", "password")
                    .WithField("username", email.Full)
                    .WithField("password", password)
                    .WithField("client_id", _clientId)
                    .WithField("client_secret", _clientSecret)
                    .WithField("scope", _scope);
            
            return await DoTokenCallUsingBearerToken(body);
        }
        
        public async Task<Result<IClientCredentialsAuthCredentials>> GetTokenUsingClientCredentials()
        {
            // The client-credentials grant cannot work without a secret, so this guard runs before
            // any request is made.
            _clientSecret.ThrowIfEmpty(nameof(_clientSecret));

            var body = new UrlEncodedFormBody()
                .WithField("grant_type", "client_credentials")
                .WithField("client_id", _clientId)
                .WithField("client_secret", _clientSecret)
                .WithField("scope", _scope);
            
            return await DoTokenCallUsingClientCredentials(body);
        }

        public async Task<Result<ITokenAuthCredentials>> RefreshToken(ITokenAuthCredentials tokenAuthCredentials)
        {
            // The refresh token is read from the given credentials, so a null tokenAuthCredentials
            // fails here before anything is sent.
            tokenAuthCredentials.RefreshToken.ThrowIfEmpty(nameof(tokenAuthCredentials.RefreshToken));

            var body = string.IsNullOrEmpty(_clientSecret)
                ? new UrlEncodedFormBody()
                    .WithField("grant_type", "refresh_token")
                    .WithField("refresh_token", tokenAuthCredentials.RefreshToken)
                    .WithField("client_id", _clientId)
                    .WithField("scope", _scope)
                : new UrlEncodedFormBody()
                    .WithField("grant_type", "refresh_token")
                    .WithField("refresh_token", tokenAuthCredentials.RefreshToken)
                    .WithField("client_id", _clientId)
                    .WithField("client_secret", _clientSecret)
                    .WithField("scope", _scope);

            return await DoTokenCallUsingBearerToken(body);
        }
        
        public async Task<Result<Guid>> Register(Email email, string password)
        {
            password.ThrowIfEmpty(nameof(password));

            var resource = new Resource(RegisterEndpoint);

            var body = new UrlEncodedFormBody()
                .WithField("username", email.Full)
                .WithField("password", password);
            
            // CallerMemberName makes any WrappedCall error message name "Register" here.
            var response = await WrappedCall(() => _httpClient
                .Post(resource, body));

            // The lambda is only invoked when the response succeeded without an error body. It
            // reads "userid" from the JSON object and parses it as a Guid, so a missing or
            // malformed value throws instead of returning a failure.
            return HandleResponse(response, () => Result<Guid>
                .Success(Guid.Parse(JObject
                    .Parse(response.ContentAsString())["userid"].Value<string>()))
            );
        }
        
        public async Task<Result> Verify(Guid authId, string magicCode)
        {
            // "D" gives the hyphenated 36-character Guid form.
            var resource = new Resource(VerifyEndpoint
                .WithUrlEncodedParameter("userId", authId.ToString("D"))
                .WithUrlEncodedParameter("code", magicCode)
            );
            
            var response = await WrappedCall(() => _httpClient
                .Get(resource));

            // On success the response itself is passed through as the result.
            return HandleResponse<object>(response, () => response);
        }

        public async Task<Result<bool>> IsUserVerified(Guid authId)
        {
            var uri = VerifyEndpoint
                .WithParameter("userId", authId.ToString("D"));
                
            // This call skips WrappedCall and HandleResponse, so failures are neither thrown for a
            // missing Error nor mapped through the identity error table. Turning the response into
            // a result is left entirely to ToResult.
            var response = await _httpClient
                .Head(new Resource(uri));
            
            return response.ToResult();
        }
        
        public async Task<Result> ReissueCode(Guid authId)
        {
            var uri = ReissueCodeEndpoint
                .WithParameter("userId", authId.ToString("D"));
            
            var resource = new Resource(uri);
            
            // The user id travels in the query string, so the POST carries an empty JSON body.
            var response = await WrappedCall(() => _httpClient
                .Post(resource, JsonBody.Empty));
            
            return HandleResponse<object>(response, () => response);
        }

        public async Task<Result> ResetPassword(Email email)
        {
            // The full email is sent as the username query parameter; no body fields are needed.
            var uri = ResetPasswordEndpoint
                .WithParameter("username", email.Full);
            
            var resource = new Resource(uri);
            
            var response = await WrappedCall(() => _httpClient
                .Post(resource, JsonBody.Empty));
            
            return HandleResponse<object>(response, () => response);
        }

        private async Task<Result<ITokenAuthCredentials>> DoTokenCallUsingBearerToken(IBody body)
        {
            return await DoTokenCall(body, contentAsString => BearerTokenAuthCredentials.Parse(contentAsString, _logger, _serialisation));
        }
        
        private async Task<Result<IClientCredentialsAuthCredentials>> DoTokenCallUsingClientCredentials(IBody body)
        {
            return await DoTokenCall(body, contentAsString => ClientCredentialsAuthCredentials.Parse(contentAsString, _serialisation));
        }
        
        /// <summary>
        /// The checks run in a fixed order. A transport failure returns its own Error first. Next,
        /// a successful response whose body holds an error is mapped through
        /// GetTokenErrorDefinition. Only then is the content parsed, using the grant-specific
        /// parser passed in.
        /// </summary>
        private async Task<Result<T>> DoTokenCall<T>(IBody body, Func<string, T> parseCredentials)
        {
            var resource = new Resource(TokenEndpoint);

            var result = await WrappedCall(async () => await _httpClient
                .Post(resource, body));

            if (result.Failed)
            {
                return Result<T>.Failure(result.Error.Value);
            }

            if (result.BodyContainsError)
            {
                return Result<T>.Failure(GetTokenErrorDefinition(result));
            }

            return Result<T>.Success(parseCredentials(result.ContentAsString()));
        }

        /// <summary>
        /// Expects the error body to be a JSON array of objects and uses the "code" of the first
        /// one. An empty array makes First throw, and a missing "code" key makes the indexer throw.
        /// An unmapped code throws InvalidOperationException rather than becoming a failed Result.
        /// </summary>
        private ErrorDefinition GetIdentityErrorDefinition(HttpResult result)
        {
            if (!result.Data.HasValue)
            {
                throw new ArgumentException("Data value cannot be null");
            }
            
            var content = result.ContentAsString();

            if (string.IsNullOrEmpty(content))
            {
                throw new ArgumentException("Content cannot be null");
            }
            
            var data = _serialisation.Deserialise<IList<Dictionary<string, string>>>(content);
            var code = data.First()["code"];

            if (!IdentityErrors.IdentityErrorMap.TryGetValue(code, out var errorDefinition))
            {
                throw new InvalidOperationException($"Identity Error '{code}' has not been mapped");
            }
            
            return errorDefinition;
        }
        
        /// <summary>
        /// Token error bodies are a single JSON object, e.g. {"error":"invalid_grant"} looks up
        /// "invalid_grant" in the same map used for identity errors. A body without "error" throws
        /// KeyNotFoundException from the dictionary indexer.
        /// </summary>
        private ErrorDefinition GetTokenErrorDefinition(HttpResult result)
        {
            var code = GetDeserialisedBodyResult(result)["error"];

            if (!IdentityErrors.IdentityErrorMap.TryGetValue(code, out var errorDefinition))
            {
                throw new InvalidOperationException($"Identity Error '{code}' has not been mapped");
            }
            
            return errorDefinition;
        }

        /// <summary>
        /// The body must have data and non-empty content before it is deserialised into a flat
        /// string-to-string dictionary. Otherwise ArgumentException is thrown.
        /// </summary>
        private Dictionary<string, string> GetDeserialisedBodyResult(HttpResult result)
        {
            if (!result.Data.HasValue)
            {
                throw new ArgumentException("Data value cannot be null");
            }
            
            var content = result.ContentAsString();

            if (string.IsNullOrEmpty(content))
            {
                throw new ArgumentException("Content cannot be null");
            }
            
            return _serialisation.Deserialise<Dictionary<string, string>>(content);
        }
        
        /// <summary>
        /// Both successful results and failed ones carrying an Error are returned unchanged for the
        /// caller to inspect. A failed result with no Error is logged and then thrown. Its message
        /// names the calling method, which for token requests is DoTokenCall rather than the public
        /// method.
        /// </summary>
        private async Task<T> WrappedCall<T>(Func<Task<T>> apiCall, [CallerMemberName] string callerMemberName = "") where T : HttpResult
        {
            var callResult = await apiCall();

            if (callResult.Succeeded)
            {
                return callResult;
            }

            if (callResult.Error.HasValue)
            {
                return callResult;
            }
            
            var ex = new Exception($"Result is failed but Error has no value: {callerMemberName}, {callResult}");

            _logger.Log(LogEntry.Error(this, LogData.Create(ex)));

            throw ex;
        }

        /// <summary>
        /// The order matters. A success whose body holds an error is checked first, so onSuccess
        /// never sees it. Next, plain success runs onSuccess. A failure with an Error becomes a
        /// failed Result. A failure without an error body is logged and thrown. Any remaining
        /// combination is logged and thrown as unknown.
        /// </summary>
        private Result<T> HandleResponse<T>(HttpResult httpResult, Func<Result<T>> onSuccess)
        {
            if (httpResult.Succeeded && httpResult.BodyContainsError)
            {
                return Result<T>.Failure(GetIdentityErrorDefinition(httpResult));
            }

            if (httpResult.Succeeded)
            {
                return onSuccess();
            }
            
            if (httpResult.Failed && httpResult.Error.HasValue)
            {
                return Result<T>.Failure(httpResult.Error.Value);
            }
            
            if (httpResult.Failed && !httpResult.BodyContainsError)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create("Http result failed with no error body content", httpResult)));
                
                throw new Exception($"Http result failed with no error body content {httpResult}");
            }
            
            _logger.Log(LogEntry.Error(this, LogData.Create("An unknown error occured with the auth response:", httpResult)));
            
            throw new Exception($"An unknown error occured with the auth response: {httpResult}");
        }

        /// <summary>
        /// UriKind.Relative rejects absolute strings with UriFormatException, so each endpoint must
        /// be a path such as "connect/token".
        /// </summary>
        private static Uri MakeRelativeUri(string uriString) => new Uri(uriString, UriKind.Relative);

        /// <summary>
        /// The endpoints are static and created once when the type is initialised, then shared by
        /// every instance.
        /// </summary>
        private static readonly Uri RegisterEndpoint = MakeRelativeUri("accountapi/register");
        private static readonly Uri VerifyEndpoint = MakeRelativeUri("accountapi/verify");
        private static readonly Uri ReissueCodeEndpoint = MakeRelativeUri("accountapi/reissuecode");
        private static readonly Uri ResetPasswordEndpoint = MakeRelativeUri("accountapi/resetpassword");
        private static readonly Uri TokenEndpoint = MakeRelativeUri("connect/token");
    }
}
