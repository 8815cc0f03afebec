/*
 * Builds authenticated requests for API client classes and turns HTTP responses into Result
 * values. Each request reads the stored token credentials, pairs them with a relative endpoint
 * path in a Resource, and sends it through the shared HTTP client. The Perform methods hand back
 * the raw HttpResult for the caller to interpret. Put, Get, Post and Delete first check that
 * credentials are stored, then build the URL from a factory, and pass the response through
 * ExtractResponse so callers only see success values or errors.
 */
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Client.Results;
using AlviVel.Common.Client.Rest;
using AlviVel.Common.Client.Rest.Content;
using AlviVel.Common.Error;
using AlviVel.Common.Error.Errors;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Logging;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Sdk.Caching;
using ILogger = AlviVel.Common.Logging.ILogger;

namespace AlviVel.Sdk.ClientApi
{
    public abstract class AlviVelApiBase
    {
        protected readonly IAlviVelHttpClient _httpClient;
        protected readonly ISerialisation _serialiser;
        protected readonly ILogger _logger;
        /// <summary>
        /// Read again on every request by MakeResource rather than kept in this class, so the
        /// credentials used are whatever the store holds at call time.
        /// </summary>
        protected readonly IStored<ITokenAuthCredentials> _storedAuthCredentials;

        public AlviVelApiBase(IAlviVelHttpClient httpClient, IStored<ITokenAuthCredentials> storedAuthCredentials,
            ISerialisation serialiser, ILogger logger)
        {
            _httpClient = httpClient;
            _storedAuthCredentials = storedAuthCredentials;
            _serialiser = serialiser;
            _logger = logger;
        }

        protected async Task<HttpResult> PerformGet(string endpointAddress) =>
            await _httpClient.Get(await MakeResource(endpointAddress));

        /// <summary>
        /// The body is serialised with the shared serialiser after the resource is built; the
        /// HttpResult comes back unchanged, with no status or body handling here.
        /// </summary>
        protected async Task<HttpResult> PerformPost(string endpointAddress, object serialisable)
        {
            var resource = await MakeResource(endpointAddress);
            var jsonBody = JsonBody.From(serialisable, _serialiser);
            return await _httpClient.Post(resource, jsonBody);
        }

        protected async Task<HttpResult> PerformPut(string endpointAddress, object serialisable)
        {
            var resource = await MakeResource(endpointAddress);
            var jsonBody = JsonBody.From(serialisable, _serialiser);
            return await _httpClient.Put(resource, jsonBody);
        }

        /// <summary>
        /// Sends no body, unlike PerformPost and PerformPut.
        /// </summary>
        protected async Task<HttpResult> PerformDelete(string endpointAddress)
        {
            var resource = await MakeResource(endpointAddress);
            return await _httpClient.Delete(resource);
        }

        protected async Task<Resource> MakeResource(string endpointAddress)
        {
            // Assumes credentials are stored; Data.Value on an empty store is not guarded here, so
            // callers check HasStoredValue first.
            var storedAuthCredentials = await _storedAuthCredentials.Get();
            var tokenAuthCredentials = storedAuthCredentials.Data.Value;
            // Endpoint strings must be relative paths; the base address comes from the HTTP
            // client.
            return Resource.ForHttpAuthCredentials(new Uri(endpointAddress, UriKind.Relative), tokenAuthCredentials);
        }

        /// <summary>
        /// Delegates with JsonBody.Empty so the credential check and response handling live only in
        /// the full overload.
        /// </summary>
        protected async Task<Result> Put(Func<string> getUrl)
        {
            return await Put(getUrl, JsonBody.Empty);
        }

        /// <summary>
        /// Takes an already built JsonBody, whereas Post&lt;T&gt; serialises a plain object itself.
        /// </summary>
        protected async Task<Result> Put(Func<string> getUrl, JsonBody jsonBody)
        {
            // Put and Get return UserNotAuthorised without any network call when no credentials
            // are stored.
            if (!_storedAuthCredentials.HasStoredValue)
            {
                return Result.Failure(ApiErrors.UserNotAuthorised);
            }

            // getUrl runs only after the credential check passes, so the URL factory is never
            // invoked for a caller with no stored credentials.
            var resource = await MakeResource(getUrl());
            var httpResult = await _httpClient.Put(resource, jsonBody);
            return ExtractResponse(httpResult);
        }

        /// <summary>
        /// The success body is deserialised into T by ExtractResponse&lt;T&gt;; a failed status
        /// returns the HTTP error instead, and a body that does not fit T returns
        /// DeserialisationFailure.
        /// </summary>
        protected async Task<Result<T>> Get<T>(Func<string> getUrl)
        {
            if (!_storedAuthCredentials.HasStoredValue)
            {
                return Result<T>.Failure(ApiErrors.UserNotAuthorised);
            }

            var resource = await MakeResource(getUrl());
            var httpResult = await _httpClient.Get(resource);
            return ExtractResponse<T>(httpResult);
        }

        protected async Task<Result<T>> Post<T>(Func<string> getUrl, object body)
        {
            if (!_storedAuthCredentials.HasStoredValue)
            {
                return Result<T>.Failure(ApiErrors.UserNotAuthorised);
            }

            var resource = await MakeResource(getUrl());
            var httpResult = await _httpClient.Post(resource, JsonBody.From(body, _serialiser));
            return ExtractResponse<T>(httpResult);
        }

        /// <summary>
        /// Use this overload when the delete response carries a body to read; the non-generic
        /// Delete below ignores the body.
        /// </summary>
        protected async Task<Result<T>> Delete<T>(Func<string> getUrl)
        {
            if (!_storedAuthCredentials.HasStoredValue)
            {
                return Result<T>.Failure(ApiErrors.UserNotAuthorised);
            }

            var resource = await MakeResource(getUrl());
            var httpResult = await _httpClient.Delete(resource);
            return ExtractResponse<T>(httpResult);
        }

        protected async Task<Result> Delete(Func<string> getUrl)
        {
            if (!_storedAuthCredentials.HasStoredValue)
            {
                return Result.Failure(ApiErrors.UserNotAuthorised);
            }

            var resource = await MakeResource(getUrl());
            var httpResult = await _httpClient.Delete(resource);
            return ExtractResponse(httpResult);
        }

        /// <summary>
        /// Deserialisation errors are logged with the raw body and turned into a
        /// DeserialisationFailure result instead of throwing.
        /// </summary>
        protected Result<T> ExtractResponse<T>(HttpResult httpResult)
        {
            if (httpResult.Succeeded)
            {
                try
                {
                    // The body string is read here and read again for the log entry if
                    // deserialisation throws.
                    var responseAsObject = _serialiser.Deserialise<T>(httpResult.ContentAsString());
                    return Result.Success(responseAsObject);
                }
                catch (Exception)
                {
                    // The caught exception itself is not logged or kept; the log entry carries the
                    // HttpResult and its raw body, and the returned error carries only a fixed
                    // code and message.
                    _logger.Log(LogEntry.Error(this, LogData.Create("Unable to extract response from HttpResult",
                        httpResult, httpResult.ContentAsString())));
                    return Result<T>.Failure(E.Define("DeserialisationFailure",
                        $"Failed to extract response "));
                }
            }

            // Relies on a failed HttpResult always carrying an Error.
            return Result<T>.Failure(httpResult.Error.Value);
        }

        /// <summary>
        /// Non-generic variant ignores the response body entirely; only success or failure matters.
        /// </summary>
        protected Result ExtractResponse(HttpResult httpResult)
        {
            // A successful status alone gives Result.Success, even if the response has a body.
            if (httpResult.Succeeded)
            {
                return Result.Success();
            }

            return Result.Failure(httpResult.Error.Value);
        }
    }
}
